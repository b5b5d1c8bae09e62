/*
 * Update dialog with the same download flow as CheckUpdate but without the ini flag. beginUpdate
 * disables the button and runs DoUpgrade on a background thread. That thread buffers the
 * installer, saves it as galrivia_update.exe in the temp folder, passes the path to AppTool.Start
 * and shuts the application down. Progress strings "0|max" and "1|value" go through the context
 * captured in Window_Loaded to SetLabelText. With an empty url the update button is collapsed, so
 * the user can only close.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using GalriVia.Common;

namespace GalriVia.App.Views
{
    public partial class CheckUpdateNew : Window
    {
        /// <summary>
        /// Ends in a separator, so DownloadFile appends the file name directly.
        /// </summary>
        private string tempPath = System.IO.Path.GetTempPath();
        private string updateURL;
        private bool isMustUpdate;
        private Thread iThread;
        private SynchronizationContext syncContext;
        /// <summary>
        /// version is shown only when url is empty, and lastVersion only when an update is offered.
        /// </summary>
        public CheckUpdateNew(string url, string version, bool isMust, string lastVersion = "")
        {
            InitializeComponent();

            this.updateURL = url;
            this.isMustUpdate = isMust;

            if (string.IsNullOrEmpty(url))
            {
                this.curVersion.Text = "当前已是最新版本" + version;
                // Moves the text down to take the space left by the collapsed button.
                this.curVersion.Margin = new Thickness(0, 100, 0, 0);
                this.updateBtn.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.curVersion.Text = "已有新的版本" + lastVersion;
            }
        }

        private void beginUpdate(object sender, RoutedEventArgs e)
        {
            // Disabled first so a second click cannot start another thread.
            this.updateBtn.IsEnabled = false;
            this.updateBtn.Content = "正在更新";
            this.iThread = new Thread(this.DoUpgrade);
            this.iThread.IsBackground = true;
            iThread.Start();
        }
        /// <summary>
        /// Closes, and when the update is forced ends the application. Any exception is logged.
        /// </summary>
        private void closeUpdate(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                this.Close();
                if (isMustUpdate)
                {
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
            }
        }

        private void DoUpgrade()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                loadingBar.Value = 0;
            }));

            try
            {
                DownloadFile(tempPath, updateURL, this.loadingBar);
            }
            catch (Exception ex)
            {
                // On failure the error is logged, a generic message is shown from the worker
                // thread, and the thread aborts itself. No temp cleanup is done here.
                ApplicationLogHelper.Error(ex);
                MessageBox.Show("更新失败，请检测网络后重试", "错误提示");
                this.iThread.Abort();
                return;
            }

            // Reached whenever DownloadFile returns, including the zero-length case that writes
            // nothing.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Application.Current.Shutdown();
            }));

            this.iThread.Abort();
        }
        private void DownloadFile(string localFolder, string url, System.Windows.Controls.ProgressBar bar)
        {
            string filepath = localFolder;
            string directory = Path.GetDirectoryName(filepath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            WebResponse stream1 = WebRequest.Create(url).GetResponse();
            if (stream1.ContentLength == 0)
            {
                return;
            }

            long totalLength = stream1.ContentLength;

            using (Stream responseStream = stream1.GetResponseStream())
            {
                StreamReader Reader = new StreamReader(responseStream);
                byte[] bArr = new byte[totalLength];
                int size = bArr.Length;
                int down_len = bArr.Length;
                int total = 0;
                // syncContext is null until Window_Loaded has run.
                this.syncContext.Post(this.SetLabelText, "0|" + size);

                // As in CheckUpdate, totalLength never changes, so the loop ends only when Read
                // returns 0. That includes the zero-count read once the buffer is full.
                while (totalLength > 0)
                {
                    int dataSize = responseStream.Read(bArr, total, size);
                    if (dataSize == 0)
                    {
                        dataSize = 0;
                        this.syncContext.Post(this.SetLabelText, "1|" + down_len);
                        break;
                    }

                    total += dataSize;
                    size -= dataSize;
                    this.syncContext.Post(this.SetLabelText, "1|" + total);
                }

                // Appended straight to the temp folder path.
                filepath = filepath + "galrivia_update.exe";

                FileStream fileStream = new FileStream(filepath, FileMode.Create, FileAccess.Write);
                fileStream.Write(bArr, 0, bArr.Length);

                responseStream.Close();
                Reader.Close();
                fileStream.Close();

                //启动升级程序
                AppTool.Start(filepath);
            }
        }

        /// <summary>
        /// Kind 0 sets Maximum and returns, and any other kind sets Value. Exceptions thrown inside
        /// Invoke come back to this thread and are logged here.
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
                        loadingBar.Maximum = int.Parse(strList[1]);
                        return;
                    }
                    loadingBar.Value = int.Parse(strList[1]);
                }));
            }
            catch (Exception ex)
            {
                ApplicationLogHelper.Error(ex);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Captures the UI thread's context for the worker's progress posts.
            this.syncContext = SynchronizationContext.Current;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Moves the owner's first grid child out of the grid and makes it the owner's content.
            // Owner must hold a Grid with at least one child.
            System.Windows.Controls.Grid grid = Owner.Content as System.Windows.Controls.Grid;
            UIElement element = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            grid.Children.Remove(element);
            this.Owner.Content = element;


        }
    }
}
