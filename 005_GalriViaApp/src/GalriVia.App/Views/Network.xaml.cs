/*
 * Network-repair window that runs net.bat from the current directory with an elevation request. It
 * waits for the script to finish, then checks the server host and reports the result in the
 * message label.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Controls;
using GalriVia.Common;

namespace GalriVia.App.Views
{
    public partial class Network : Window
    {
        public Network()
        {
            this.InitializeComponent();
        }

        private void Btn_try_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// 尝试连接
        /// </summary>
        private void Try_find_net()
        {
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs on the UI thread; WaitForExit blocks the window until the script exits.
        /// </summary>
        private void Btn_repair_Click(object sender, RoutedEventArgs e)
        {
            this.message.Content = "";
            this.btn_repair.IsEnabled = true;
            Process p = null;
            string workspace = string.Format(Environment.CurrentDirectory + "\\");
            p = new Process();
            p.StartInfo.WorkingDirectory = workspace;
            p.StartInfo.FileName = "net.bat";
            p.StartInfo.CreateNoWindow = true;
            // The runas verb requires UseShellExecute to be true, which triggers the elevation
            // prompt; refusing it or a missing script makes Start throw into the catch below.
            p.StartInfo.Verb = "runas";
            p.StartInfo.UseShellExecute = true;//点击后可见命令窗口
            try
            {
                p.Start();
                p.WaitForExit();
            }
            catch
            {
                message.Content = "该操作需要管理员权限";
                message.Foreground = new SolidColorBrush(Colors.Red);
                message.Visibility = Visibility.Visible;
                this.btn_repair.IsEnabled = true;
                return;
            }

            // Checks the host status 100 times with no delay or break; each time the check returns
            // null or empty, a Close is queued on the dispatcher and runs after this handler
            // returns.
            for (int l = 100; l > 0; l--)
            {
                if (string.IsNullOrEmpty(HttpUtility.CheckServeStatus(new string[] { HttpUtility.HOST })))
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Close();
                    }));
                }
            }
            // This success text is set regardless of what the status checks returned.
            this.message.Content = "修复完成，请重新启动计算机";
            this.message.Foreground = new SolidColorBrush(Colors.Green);
            this.message.Visibility = Visibility.Visible;
            this.btn_repair.IsEnabled = true;
        }
    }
}
