/*
 * A campaign window that fetches the user's invite link when it loads and shows it as a QR code
 * image. It shows a message dialog when the reply is missing, unparsable or signals maintenance or
 * an expired login. Two clickable tabs switch between the invite panel and the task panel. Each
 * tab click and the start-task button are recorded in m_Clicks, inherited from BaseClass. The
 * start-task button closes this window and opens the personal center modally.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using GalriVia.App.Common;
using GalriVia.App.Controls;
using GalriVia.App.Statistics;
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// XZ_Campaign.xaml 的交互逻辑
    /// </summary>
    public partial class XZ_Campaign : BaseClass
    {
        public XZ_Campaign()
        {
            this.InitializeComponent();
            // Tags the inherited behavior record with this window's type description.
            behavior.Window = EnumHelper.GetDescription(WindowType.FORM_CAMPAIGN_TASK);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            getServerData();
        }


        /// <summary>
        /// Runs synchronously inside Loaded. HttpPostNew is called on the UI thread with only the
        /// token and a 45000 ms timeout.
        /// </summary>
        private void getServerData()
        {
            NameValueCollection valueCollection = new NameValueCollection();
            valueCollection.Add("token", HttpUtility.TOKEN);
            string strInfo = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_GETINVIT, valueCollection, 45000);
            // An empty reply or "-1000" returns without any dialog, leaving the QR image unset.
            if (strInfo == "" || strInfo == "-1000")
            {
                return;
            }
            InvitObject addrInfo = null;
            // Malformed JSON is treated like a null result, so both lead to the connection-failure
            // dialog below.
            try
            {
                addrInfo = JsonConvert.DeserializeObject<InvitObject>(strInfo);
            }
            catch (JsonException)
            {
                addrInfo = null;
            }
            if (addrInfo == null)
            {
                UserPermissionMessage authorizationTimeifyWindow = new UserPermissionMessage("提示", "登录失败，服务器连接不上，请检查网络后再试！", "确定");
                authorizationTimeifyWindow.Owner = this;
                authorizationTimeifyWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                authorizationTimeifyWindow.ShowDialog();
                return;
            }
            switch (addrInfo.errorcode)
            {
                // -1 is the success code here. A QR image is made only for a non-empty invite_url,
                // and it is loaded from the temp file path as a file Uri. If generation returns
                // "", the image stays empty.
                case -1://判断请求返回码是否为成功                                                     
                    if (!string.IsNullOrEmpty(addrInfo.invite_url))
                    {
                        string img = GenerateQRCode(addrInfo.invite_url);
                        if (!string.IsNullOrEmpty(img))
                        {
                            img_invite.Source = new BitmapImage(new Uri(img));
                        }
                    }
                    break;
                case 1://管理员维护

                    UserPermissionMessage authorizationlog3Window = new UserPermissionMessage("提示", "系统维护中,请稍后重试!", "确定");
                    authorizationlog3Window.Owner = this;
                    authorizationlog3Window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    authorizationlog3Window.ShowDialog();
                    break;
                case 10://返回会话超时

                    UserPermissionMessage authorizationlog4Window = new UserPermissionMessage("提示", "登录过期，请重新登录!", "确定");
                    authorizationlog4Window.Owner = this;
                    authorizationlog4Window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    authorizationlog4Window.ShowDialog();
                    break;
                // Any other errorcode is ignored, and the window stays as loaded.
                default:
                    break;
            }
        }


        /// <summary>
        /// 生成临时二维码
        /// </summary>
        /// <param name="qrUrl">二维码内容</param>
        /// <returns>临时图片路径</returns>
        private string GenerateQRCode(string qrUrl)
        {
            String strPath = "";
            try
            {
                // The name uses the 12-hour clock with seconds. For example, 3:07:09 PM gives
                // "030709cadtmp.png", so two calls in the same second reuse one file name.
                string strLogoFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), DateTime.Now.ToString("hhmmss") + "cadtmp.png");
                using (MemoryStream ms = new MemoryStream())
                {
                    ConSet.GetQRCode(qrUrl, ms);
                    System.Drawing.Image image = System.Drawing.Image.FromStream(ms);
                    if (!string.IsNullOrWhiteSpace(strLogoFileName))
                    {
                        image.Save(strLogoFileName);
                        strPath = strLogoFileName;
                    }
                }
            }
            catch (Exception e)
            {
                string message = e.Message.ToLower();
            }
            return strPath;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void InviteUse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the invite-tab click, then shows the invite panel and its tab marker while
            // hiding the task panel and its marker.
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.CAMPAIGNTASK_BTN_CAMPAIGN));
            activity.Visibility = Visibility.Visible;
            InviteUseTag.Visibility = Visibility.Visible;
            this.task.Visibility = Visibility.Collapsed;
            this.perfectInformationTag.Visibility = Visibility.Collapsed;
        }

        private void perfectInformation_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The mirror of the invite tab: it records the task-tab click and swaps which panel
            // and marker are visible.
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.CAMPAIGNTASK_BTN_TASK));
            activity.Visibility = Visibility.Collapsed;
            InviteUseTag.Visibility = Visibility.Collapsed;
            this.task.Visibility = Visibility.Visible;
            this.perfectInformationTag.Visibility = Visibility.Visible;
        }

        private void goTask_Click(object sender, RoutedEventArgs e)
        {
            // The click is recorded before this window closes. PersonalCenter then opens modally
            // with the stored user info and the value 1.
            m_Clicks.Add(EnumHelper.GetDescription(WindowElements.CAMPAIGNTASK_BTN_TASK_START));
            this.Close();
            PersonalCenter personalCenter = new PersonalCenter(HttpUtility.personal_userInfo, 1);
            personalCenter.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            personalCenter.ShowDialog();
        }
    }
}
