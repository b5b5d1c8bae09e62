/*
 * A modal message dialog with four layouts chosen by constructor: a one-button notice, a
 * one-button notice that can send an error report, a two-button prompt, and a two-button panel of
 * feature and node texts. After ShowDialog the caller reads clickType to learn which button closed
 * it. Error reporting is driven by the message text. When the confirm button sees one of the
 * report prompts, it uploads diagraphPath (and jssPath if set) through the shared WebClient,
 * parses each UploadRet, and on errorcode -1 posts the log through UpdateLogMsg. The left button
 * can turn a two-button prompt into that report prompt without closing.
 */
using log4net;
using log4net.Config;
using log4net.Repository;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Collections.Specialized;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using GalriVia.App.Common;
using GalriVia.App.Statistics;
using GalriVia.App.Model.Structure;
using GalriVia.Common;
using MessageBox = System.Windows.Forms.MessageBox;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// UserPermissionMessage.xaml 的交互逻辑
    /// </summary>
    public enum buttonClick
    {
        firstButton = 1,
        secondButton = 2,
        confirmButton = 3,
        /// <summary>
        /// Because closeButton is 0, the default value of clickType, a window closed without any
        /// button handler running also reads as closeButton.
        /// </summary>
        closeButton = 0,
    }

    public partial class UserPermissionMessage : Window
    {

        /// <summary>
        /// Set by every button handler before it closes the window, so the owner can inspect it
        /// after ShowDialog returns.
        /// </summary>
        public buttonClick clickType;
        /// <summary>
        /// Sent as the errorLog field and also hashed into the request sign.
        /// </summary>
        private String Ex = "";
        /// <summary>
        /// The first file uploaded by the report branch. Only the report constructor sets it; the
        /// other constructors leave it as "".
        /// </summary>
        private String diagraphPath = "";
        /// <summary>
        /// An optional second upload. An empty value skips that upload, and fileinfo2 is then sent
        /// empty.
        /// </summary>
        private String jssPath = "";
        private byte[] response;
        private byte[] jssresponse;
        /// <summary>
        /// One client serves both uploads, which are awaited one after the other. Its progress
        /// event feeds updateProgressBar.
        /// </summary>
        WebClient myWebClient = new WebClient();
        /// <summary>
        /// Filled from the upload responses; their file_info values become fileInfo and fileinfo2
        /// in UpdateLogMsg.
        /// </summary>
        Model.Structure.UploadRet upload = new Model.Structure.UploadRet();
        Model.Structure.UploadRet jssUpload = new Model.Structure.UploadRet();
        /// <summary>
        /// The default is 10 when the report constructor is not used. A value of 0 makes
        /// UpdateLogMsg send empty file infos and an empty skuId.
        /// </summary>
        int skuId = 10;
        public UserPermissionMessage(string title, string content, string confirmButton)
        {
            this.InitializeComponent();
            //赋值
            titleName.Text = title;
            messageContent.Text = content;
            ButtonConfirm.Content = confirmButton;

            // Each constructor shows one content panel (NormalTips or BindTips) and one button row
            // (oneButton or twoButton) and collapses the other of each pair.
            NormalTips.Visibility = Visibility.Visible;
            oneButton.Visibility = Visibility.Visible;

            BindTips.Visibility = Visibility.Collapsed;
            twoButton.Visibility = Visibility.Collapsed;
        }
        public UserPermissionMessage(string title, string content, string confirmButton, String ex, String path, int skuid,String jsspath="")
        {
            // Hooked before InitializeComponent. It only fires during an upload, and by then
            // updateProgressBar already exists.
            myWebClient.UploadProgressChanged += new UploadProgressChangedEventHandler(this.c_UpdateProgressChanged);
            this.InitializeComponent();
            //赋值
            titleName.Text = title;
            messageContent.Text = content;
            ButtonConfirm.Content = confirmButton;

            NormalTips.Visibility = Visibility.Visible;
            oneButton.Visibility = Visibility.Visible;

            BindTips.Visibility = Visibility.Collapsed;
            twoButton.Visibility = Visibility.Collapsed;
            Ex = ex;
            diagraphPath = path;
            jssPath = jsspath;
            skuId = skuid;

        }
        //带有两个按钮的信息弹框构造函数
        public UserPermissionMessage(string title, string content, string firstButton, string secondButton)
        {
            this.InitializeComponent();
            //赋值
            titleName.Text = title;
            messageContent.Text = content;
            ButtonFirst.Content = firstButton;
            ButtonSecond.Content = secondButton;
            //打开提示框页面
            NormalTips.Visibility = Visibility.Visible;
            twoButton.Visibility = Visibility.Visible;
            //关掉绑定账户提示页面
            BindTips.Visibility = Visibility.Collapsed;
            oneButton.Visibility = Visibility.Collapsed;

        }
        //带有两个按钮 底层信息用的样式不同 的信息弹框构造函数
        public UserPermissionMessage(string title, string featureText, string availableNodes, string usedNodes, string tipsFirst, string tipsSecond, string firstButton, string secondButton)
        {
            this.InitializeComponent();
            //赋值
            titleName.Text = title;
            Feature.Text = featureText;
            AvailableNodes.Text = availableNodes;
            UsedNodes.Text = usedNodes;
            TipsFirst.Text = tipsFirst;
            TipsSecond.Text = tipsSecond;
            ButtonFirst.Content = firstButton;
            ButtonSecond.Content = secondButton;
            //打开账户绑定页面
            BindTips.Visibility = Visibility.Visible;
            twoButton.Visibility = Visibility.Visible;
            //关闭提示信息页面
            NormalTips.Visibility = Visibility.Collapsed;
            oneButton.Visibility = Visibility.Collapsed;
        }

        //两个按钮中的左侧按钮的点击事件
        private void ButtonFirst_Click(object sender, RoutedEventArgs e)
        {
            this.clickType = buttonClick.firstButton;
            // When the left button carries the report label, the window stays open and becomes the
            // one-button report prompt. The new text matches the confirm handler's upload branch,
            // so a following click on confirm starts the upload.
            if (ButtonFirst.Content.ToString() == "上报错误")
            {
                twoButton.Visibility = Visibility.Collapsed;
                oneButton.Visibility = Visibility.Visible;
                ButtonConfirm.Content = "确定";
                ButtonSecond.Visibility = Visibility.Collapsed;
                messageContent.Text = "审查过程可能遇到异常：\n\n1、点击\"确定\"将自动上报错误\n2、客服人员处理后将在公众号内消息通知您";
                return;
            }
            this.Close();
        }

        //两个按钮中的右侧按钮的点击事件
        private void ButtonSecond_Click(object sender, RoutedEventArgs e)
        {
            this.clickType = buttonClick.secondButton;

            // Closes every open window titled with one of the three review names, and closes this
            // prompt along with each one. Untitled windows are skipped. If none of those windows
            // is open, this prompt stays open.
            if (ButtonSecond.Content.ToString() == "退出审查")
            {
                foreach (Window items in Application.Current.Windows)
                {
                    if (items.Title == "")
                    {
                        continue;
                    }
                    else if (items.Title == "梁配筋审查" || items.Title == "建筑面积计算" || items.Title == "建筑消防审查")
                    {
                        items.Close();
                        this.Close();
                    }
                }

            }
            else
            {
                this.Close();
            }
        }

        //单个按钮的点击事件
        private async void ButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Three branches are chosen by the current message text. With skuId 0 and the
            // operation-error prompt, the log is posted without any upload. With any of the three
            // review or timeout prompts, the files are uploaded first. Any other text simply
            // closes the window.
            this.clickType = buttonClick.confirmButton;

            if (skuId == 0 && this.messageContent.Text == "操作过程可能遇到异常：\n\n1、点击\"确定\"将自动上报错误\n2、客服人员处理后将在公众号内消息通知您")
            {

                await UpdateLogMsg();
                this.messageContent.Text = "错误上报成功：\n\n关注'小智审图'公众号留意消息通知\n在个人中心可联系客服答疑";
                ButtonConfirm.Content = "确定";
                ButtonConfirm.IsEnabled = true;

            }
            else if (this.messageContent.Text == "审查过程可能遇到异常：\n\n1、点击\"确定\"将自动上报错误\n2、客服人员处理后将在公众号内消息通知您" || this.messageContent.Text == "1、点击\"确定\"将自动上报错误\n2、客服人员处理后将在公众号内消息通知您" || this.messageContent.Text == "审查超时 \n\n1、点击\"确定\"将自动上报\n2、客服人员处理后将在公众号内消息通知您")
            {
                // The button is disabled while the upload runs, so a second click cannot start
                // another upload on the busy client.
                ButtonConfirm.Content = "正在上报";
                ButtonConfirm.IsEnabled = false;
                try
                {
                // POSTs the file at diagraphPath to UPLOAD_URL. The success text is shown as soon
                // as the upload returns, before its errorcode is checked.
                response = await this.myWebClient.UploadFileTaskAsync(GalriVia.Common.HttpUtility.UPLOAD_URL, "POST", diagraphPath);
                this.messageContent.Text = "错误上报成功：\n\n关注'小智审图'公众号留意消息通知\n在个人中心可联系客服答疑";
                ButtonConfirm.Content = "确定";
                ButtonConfirm.IsEnabled = true;

                // Encoding.Default decodes the reply with the system's default encoding before the
                // JSON is parsed.
                string data = System.Text.Encoding.Default.GetString(response);
                upload = JsonConvert.DeserializeObject<Model.Structure.UploadRet>(data);

                // The second upload only supplies jssUpload.file_info. Its errorcode is never
                // checked.
                if (jssPath != "")
                {
                    jssresponse = await this.myWebClient.UploadFileTaskAsync(GalriVia.Common.HttpUtility.UPLOAD_URL, "POST", jssPath);
                    string jssdata = System.Text.Encoding.Default.GetString(jssresponse);
                    jssUpload = JsonConvert.DeserializeObject<Model.Structure.UploadRet>(jssdata);
                } 

                // Only the first upload's errorcode decides the next step. -1 goes on to post the
                // log; 10 (no file) and 20 (too large) show specific messages; every other value
                // shows the unknown-reply message.
                switch (upload.errorcode)
                {
                    case -1:
                        await UpdateLogMsg();
                        break;
                    case 10:
                        //没有上传文件
                        MessageBox.Show("没有上传文件");
                        break;
                    case 20://文件过大
                        MessageBox.Show("文件超过大小限制");
                        break;
                    default://未知返回
                        MessageBox.Show("上传遇到未知返回");
                        break;
                }
                }
                catch (Exception)
                {
                    ButtonConfirm.Content = "确定";
                    ButtonConfirm.IsEnabled = true;
                    MessageBox.Show("错误上报失败，请检查网络后再试！");
                }
            }
            else
            {

                Close();
            }

        }

        //右上角关闭窗口按钮的点击事件
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.clickType = buttonClick.closeButton;
            this.Close();
        }

        /// <summary>
        /// Copies the client's upload percentage (0 to 100) onto the progress bar.
        /// </summary>
        private void c_UpdateProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            updateProgressBar.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Builds the error-log form, POSTs it with a 45000 ms timeout, and reports only failure
        /// codes. An empty reply or "-1000" returns quietly. A reply that parses to null shows the
        /// connection message.
        /// </summary>
        private async Task UpdateLogMsg()
        {
            String uploadfile_info = "";
            String uploadfile_info_2 = "";
            NameValueCollection valueCollection = new NameValueCollection();
            // File infos come from the earlier uploads only when skuId is not 0. With skuId 0,
            // fileInfo and fileinfo2 are sent empty and skuId is sent as "".
            if (skuId != 0)
            {
                uploadfile_info = upload.file_info;
                uploadfile_info_2 = jssUpload.file_info;
            }
            
            // The sign is GetMD5X2 over token, OS version, memory size, assembly version, Ex and
            // the first file info, concatenated in that order. These are the same values sent as
            // token, machineOS, machineRAM, version, errorLog and fileInfo. fileinfo2 and skuId
            // are not part of it.
            String sign = HttpUtility.GetMD5X2(HttpUtility.TOKEN.ToString() +
                                        HttpUtility.GetOsVersion().ToString() +
                                        HttpUtility.GetMemerySize().ToString() +
                                        Assembly.GetExecutingAssembly().GetName().Version.ToString() +
                                        this.Ex.ToString() +
                                        uploadfile_info.ToString());
            valueCollection.Add("token", HttpUtility.TOKEN);
            HttpUtility.GetOsVersion();
            valueCollection.Add("machineOS", HttpUtility.GetOsVersion());
            HttpUtility.GetMemerySize();
            valueCollection.Add("machineRAM", HttpUtility.GetMemerySize());
            Assembly.GetExecutingAssembly().GetName().Version.ToString();
            valueCollection.Add("version", Assembly.GetExecutingAssembly().GetName().Version.ToString());
            this.Ex.ToString();
            valueCollection.Add("errorLog", this.Ex.ToString());
            valueCollection.Add("fileInfo", uploadfile_info);
            valueCollection.Add("fileinfo2", uploadfile_info_2);
            if (skuId == 0)
            {
                valueCollection.Add("skuId", "");
            }
            else
            {
                valueCollection.Add("skuId", skuId.ToString());
            }
            valueCollection.Add("sign", sign);
            // Task.Run keeps the blocking HttpPostNew off the UI thread. The await resumes on the
            // UI thread, so the message boxes below run there.
            string addrInfo = await Task.Run(() => HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_LOG_ERROR, valueCollection, 45000));
            if (addrInfo == "" || addrInfo == "-1000")
            {
                return;
            }

            // A body of "null" gives null here. A malformed body throws out of this method to the
            // caller.
            Loginfo intInfo = JsonConvert.DeserializeObject<Loginfo>(addrInfo);
            if (intInfo == null)
            {
                MessageBox.Show("登录失败，服务器连接不上，请检查网络后再试！");
                return;
            }

            // Every listed error code shows the same failure message. Code 200 and any unlisted
            // code show nothing.
            switch (intInfo.code)
            {
                case 1101:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 1102:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 1201:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 1301:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 1401:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 1501:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 1601:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 1602:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 1603:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 1604:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 1701:

                    MessageBox.Show("日志反馈失败,请稍后重试!");
                    break;
                case 200://判断请求返回码是否为成功  

                    break;
            }
        }
    }
}
