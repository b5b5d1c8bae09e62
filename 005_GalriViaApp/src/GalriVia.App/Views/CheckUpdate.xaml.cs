/*
 * Shows whether a newer version exists and, on request, downloads the installer to the temp
 * folder, launches it and shuts the application down. The constructor picks the button layout from
 * the url and the mandatory flag. Clicking update runs Upgrade, which writes a flag to an ini file
 * and starts a background thread. That thread runs DoUpgrade, which calls DownloadFile. Progress
 * goes back to the UI as "kind|number" strings posted through the SynchronizationContext captured
 * in Window_Loaded. Closing the window hands the owner's main content back to it.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using GalriVia.Common;
using GalriVia.App.Common;
using GalriVia.App.Model.Structure;
namespace GalriVia.App.Views
{
    public partial class CheckUpdate : Window
    {
        private Thread trd;
        /// <summary>
        /// Stays null until Window_Loaded runs; DownloadFile posts every progress message through
        /// it.
        /// </summary>
        private SynchronizationContext _syncContext = null;
        private string download_url;
        private string tempPath;
        /// <summary>
        /// When set, closing through the "好的" button or the image also exits the whole application.
        /// </summary>
        private bool m_isMust;

        /// <summary>
        /// A null or empty url means no newer version, so a single acknowledge button is shown. A
        /// mandatory update keeps that single button as the update button. An optional one hides it
        /// and shows a canvas with separate update and ignore buttons.
        /// </summary>
        public CheckUpdate(string url, string version, bool isMust)
        {
            InitializeComponent();
            tempPath = Path.GetTempPath();
            download_url = url;
            m_isMust = isMust;
            this.lbl_tip2.Text = "当前版本：V" + version;
            if (string.IsNullOrEmpty(url))
            {
                this.lbl_tip1.Text = "审图助手已是最新版本";
                this.btn_updating.Content = "好的";
                this.pb_loading.Visibility = Visibility.Hidden;
            }
            else
            {
                this.lbl_tip1.Text = "审图助手已有新的版本";
                if (isMust)
                {
                    this.btn_updating.Content = "立即更新";
                }
                else
                {
                    this.btn_updating.Visibility = Visibility.Hidden;
                    this.canvas_update.Visibility = Visibility.Visible;
                    this.btn_updating1.Content = "立即更新";
                    this.btn_ignore.Content = "忽略";
                }
            }
        }

        private void btn_update_Click(object sender, RoutedEventArgs e)
        {
            // The text is "好的" only when the constructor found no url, so any other text means a
            // download is wanted.
            if (this.btn_updating.Content.ToString().Trim() == "好的")
            {
                this.Close();
                if (m_isMust)
                {
                    Application.Current.Shutdown();
                }
            }
            else
            {
                Upgrade();
            }
        }

        private void Upgrade()
        {
            this.btn_updating.IsEnabled = false;
            this.btn_updating.Background = new SolidColorBrush(Color.FromArgb(255, 188, 188, 188));
            this.btn_updating.Foreground = Brushes.White;
            this.btn_updating.Content = "正在更新";
            this.trd = new Thread(DoUpgrade);
            // As a background thread it does not keep the process alive on its own.
            this.trd.IsBackground = true;

            //写更新标志到配置文件
            var ini = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
            // The flag is written before the download starts, so it is already "1" even if the
            // download later fails.
            ini.Write("Setting", "Updated", "1");
            this.trd.Start();
        }

        /// <summary>
        /// Messages are "kind|value". "0|N" sets the bar maximum to N, and any other kind sets the
        /// current value. For example, "0|5000" then "1|1200" shows 1200 of 5000. Malformed text or
        /// parse errors are swallowed by the empty catch.
        /// </summary>
        private void SetLabelText(object text)
        {
            try
            {
                string[] strList = text.ToString().Split('|');

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (strList.Length == 2 && strList[0] == "0")
                    {
                        pb_loading.Maximum = int.Parse(strList[1]);
                    }
                    else
                    {
                        pb_loading.Value = int.Parse(strList[1]);
                    }
                }));
            }
            catch { }
        }
        /// <summary>
        /// 开始更新 
        /// </summary>
        private void DoUpgrade()
        {

            // Runs on the dispatcher because this method executes on the worker thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                pb_loading.Value = 0;

            }));

            try
            {
                DownloadFile(tempPath, download_url, this.pb_loading);
            }
            catch (Exception ex)
            {
                MessageBox.Show(download_url + "下载失败，请稍后再试！" + ex.Message);
                // Removes the installer file path so a partial download is not left behind.
                AppTool.DeleteTempFolder(tempPath + "qtupdate.exe"); //下载失败删除下载的文件
                this.trd.Abort();
                return;
            }

            // Reached after the installer has been started, so the app exits to let it run.
            Application.Current.Dispatcher.Invoke(new Action(() =>
               {
                   Application.Current.Shutdown();
               }));

            this.trd.Abort();
        }
        private void DownloadFile(string localFolder, string url, ProgressBar bar)
        {
            // The temp path ends with a separator, so this directory is the temp folder itself;
            // the file name is appended later.
            string filepath = localFolder;
            string directory = Path.GetDirectoryName(filepath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            WebResponse stream1 = WebRequest.Create(url).GetResponse();
            // With no content nothing is saved or started, yet DoUpgrade still shuts the
            // application down.
            if (stream1.ContentLength == 0)
            {
                return;
            }
            long totalLength = stream1.ContentLength;
            using (Stream responseStream = stream1.GetResponseStream())
            {
                StreamReader Reader = new StreamReader(responseStream);
                // The whole body is buffered in one array sized from ContentLength. Each Read
                // fills from offset total and asks for the remaining size. For example, 5000 bytes
                // arriving as 1200 and 3800 bring size to 0. The next Read then returns 0, which
                // posts the full length and is the only exit from the loop.
                byte[] bArr = new byte[totalLength];
                int size = bArr.Length;
                int down_len = bArr.Length;
                int total = 0;
                _syncContext.Post(SetLabelText, "0|" + size);

                while (totalLength > 0)
                {
                    int dataSize = responseStream.Read(bArr, total, size);
                    if (dataSize == 0)
                    {
                        dataSize = 0;
                        _syncContext.Post(SetLabelText, "1|" + down_len);
                        break;
                    }
                    total += dataSize;
                    size -= dataSize;
                    _syncContext.Post(SetLabelText, "1|" + total);
                }
                filepath = filepath + "qtupdate.exe";

                //把下载到的文件内容存到指定的文件夹

                FileStream fileStream = new FileStream(filepath, FileMode.Create, FileAccess.Write);

                // Writes the full buffer, then the installer is launched from the written path.
                fileStream.Write(bArr, 0, bArr.Length);
                responseStream.Close();
                Reader.Close();
                fileStream.Close();
                //启动升级程序
                AppTool.Start(filepath);

            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _syncContext = SynchronizationContext.Current;
        }

        private void btn_ignore_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Assumes the owner's content is a Grid. Its first visual child is detached and made the
        /// owner's direct content, replacing the start page.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 加载主窗体  
            var grid = this.Owner.Content as Grid;
            var stackPanel = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            //移除起始页
            grid.Children.Remove(stackPanel);
            this.Owner.Content = stackPanel;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Acts as a close button, with the same mandatory-update shutdown rule as the
            // acknowledge button.
            this.Close();
            if (m_isMust)
            {
                Application.Current.Shutdown();
            }
        }
    }
}
