using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GalriVia.App.Common;
using GalriVia.App.Model.Structure;
using GalriVia.Common;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// 登录窗口（主窗口的 Login）：显示登录二维码，每 2 秒查询一次扫码结果，
    /// 登录成功后记下用户信息与令牌（layer.ini 的 [Setting] token）并关闭
    /// </summary>
    public partial class LogonView
    {
        /// <summary>是否已登录成功</summary>
        public bool isLogin { get; private set; }
        /// <summary>登录成功后的用户信息（含 token）</summary>
        public UserInfo UserInfo { get; private set; }

        private string scene;
        private DispatcherTimer scanTimer;

        /// <summary>
        /// The QR code is fetched only after the window has rendered. If it cannot be fetched, a
        /// tip is shown and polling never starts, so scanTimer stays null.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            LoginQRCode qrCode = Logon.GetQRCode();
            if (qrCode == null)
            {
                tb_LoginTip.Text = "获取登录二维码失败，请检查网络后重试";
                return;
            }

            scene = qrCode.scene;
            using (MemoryStream ms = new MemoryStream())
            {
                ConSet.GetQRCode(qrCode.url, ms);
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad makes EndInit read the whole stream, so the image stays valid after the
                // using block disposes the MemoryStream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
                img_QRCode.Source = image;
            }

            // DispatcherTimer ticks on the UI thread, so each Logon.CheckScan call holds the
            // window for as long as it takes.
            scanTimer = new DispatcherTimer();
            scanTimer.Interval = TimeSpan.FromSeconds(2);
            scanTimer.Tick += checkScan;
            scanTimer.Start();
        }

        private void checkScan(object sender, EventArgs e)
        {
            LoginRet ret = Logon.CheckScan(scene);
            // A null result only skips this round; the timer keeps polling.
            if (ret == null)
                return;

            // Success needs code 200, non-null data and a non-empty token. The timer is stopped
            // first so no further tick runs while the window closes.
            if (ret.code == 200 && ret.data != null && !string.IsNullOrEmpty(ret.data.token))
            {
                scanTimer.Stop();
                UserInfo = ret.data;
                isLogin = true;
                new Ini(Commons.INI_FILE).Write("Setting", "token", ret.data.token);
                Close();
            }
            else if (!string.IsNullOrEmpty(ret.info))
            {
                // Any other reply with a non-empty info text is shown as the tip, and polling
                // continues.
                tb_LoginTip.Text = ret.info;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // scanTimer is null when the QR code could not be fetched. This also stops polling
            // when the window is closed without logging in.
            if (scanTimer != null)
                scanTimer.Stop();
            base.OnClosed(e);
        }
    }
}
