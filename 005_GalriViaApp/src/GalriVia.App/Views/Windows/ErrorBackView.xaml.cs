/*
 * Feedback window where the user ticks one or more error categories, uploads up to two files and
 * then posts an error report. The submit handler sendFeedBack disables the form and builds errLog
 * from the ticked labels. It then awaits uploadFile for both paths, and after that UpdateLogMsg,
 * which signs and posts the report using the file_info values the uploads returned. The upload and
 * jssUpload fields carry those results between the two steps, so uploadFile must finish first.
 * showFeedErr re-opens the form for another try, and a help handler opens one of two documentation
 * pages chosen by skuID.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json;
using GalriVia.App.Controls;

using GalriVia.App.Model.Structure;
using GalriVia.Common;

using UserControl = System.Windows.Controls.UserControl;

namespace GalriVia.App.Views.Windows
{
   
    public partial class ErrorBackView : Window
    {
        /// <summary>
        /// Sent as skuId and read by openHelpDoc; both constructors overwrite this default of 10.
        /// </summary>
        private int skuID = 10;
        private String liangFilePath = string.Empty;
        private String jssFilePath = string.Empty;
        private String errLog = string.Empty;
        private byte[] response;
        private byte[] jssresponse;

        // 亮图解析异常信息
        private UploadRet upload = new UploadRet();

        // 审图解析异常信息
        private UploadRet jssUpload = new UploadRet();

        private IWebClient webClient = new IWebClient(15000);

        public ErrorBackView(string liangPath, string jssPath, int sku)
        {
            InitializeComponent();
            this.skuID = sku;
            this.liangFilePath = liangPath;
            this.jssFilePath = jssPath;
            // Both uploads report 0 to 100 percent to the same bar, so the bar starts over when
            // the second file begins.
            webClient.UploadProgressChanged += updateProgress;
            this.helpText.Text = "其它问题请加入" + HttpUtility.QQ_GROUP_NAME + "：" + HttpUtility.QQ_GROUP_NUM + " 获取帮助";
        }

        public ErrorBackView(string liangPath, string jssPath, int sku, String errString)
        {
            InitializeComponent();
            this.skuID = sku;
            this.liangFilePath = liangPath;
            this.jssFilePath = jssPath;
            // Detail log that sendFeedBack later places after the ticked categories.
            this.errLog = errString;
            webClient.UploadProgressChanged += updateProgress;
            this.helpText.Text = "其它问题请加入" + HttpUtility.QQ_GROUP_NAME + "：" + HttpUtility.QQ_GROUP_NUM + " 获取帮助";
        }

        private void updateProgress(object sender, UploadProgressChangedEventArgs e)
        {
            this.updateProgressBar.Value = e.ProgressPercentage;
        }

        private void closeWindow(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows the error text, re-enables the button and all six checkboxes so the user can
        /// retry, and resets the progress bar to 0.
        /// </summary>
        private void showFeedErr(string msg)
        {
            this.feedErrMsg.Text = msg;
            this.feedErrMsg.Visibility = Visibility.Visible;
            this.feedBtn.IsEnabled = true;
            this.feedBtn.Content = "立即反馈";
            this.updateProgressBar.Value = 0;
            c1.IsEnabled = true;
            c2.IsEnabled = true;
            c3.IsEnabled = true;
            c4.IsEnabled = true;
            c5.IsEnabled = true;
            c6.IsEnabled = true;
        }

        /// <summary>
        /// Unlike showFeedErr, this leaves the button and checkboxes disabled, so the same window
        /// can't send a second report after a success.
        /// </summary>
        private void showFeedOK(string msg)
        {
            this.feedErrMsg.Text = msg;
            this.feedBtn.Background = new SolidColorBrush(Colors.Gray);
            this.feedBtn.Content = "反馈成功";
            this.feedErrMsg.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Disables the button and every checkbox while a submission runs, which blocks a second
        /// submit from starting during the awaits.
        /// </summary>
        private void enableUI()
        {
            this.feedBtn.IsEnabled = false;
            this.feedBtn.Content = "正在提交...";
            c1.IsEnabled = false;
            c2.IsEnabled = false;
            c3.IsEnabled = false;
            c4.IsEnabled = false;
            c5.IsEnabled = false;
            c6.IsEnabled = false;
        }

        /// <summary>
        /// 发送错误反馈
        /// </summary>
        private async void sendFeedBack(object sender, RoutedEventArgs e)
        {
            if (c1.IsChecked == false && c2.IsChecked == false && c3.IsChecked == false && c4.IsChecked == false && c5.IsChecked == false && c6.IsChecked == false)
            {
                System.Windows.Forms.MessageBox.Show("请选择你遇到的错误类型后再提交", "错误提示");
                return;
            }
            this.enableUI();
            string checkMsg = string.Empty;

            // Each ticked label is appended with a full-width comma; with c1 and c3 ticked and
            // labels A and C, checkMsg becomes "A，C，".
            if (c1.IsChecked == true)
            {
                checkMsg = checkMsg + (t1.Text.ToString()) + "，";
            }
            if (c2.IsChecked == true)
            {
                checkMsg = checkMsg + t2.Text.ToString() + "，";
            }
            if (c3.IsChecked == true)
            {
                checkMsg = checkMsg + t3.Text.ToString() + "，";
            }
            if (c4.IsChecked == true)
            {
                checkMsg = checkMsg + t4.Text.ToString() + "，";
            }
            if (c5.IsChecked == true)
            {
                checkMsg = checkMsg + t5.Text.ToString() + "，";
            }
            if (c6.IsChecked == true)
            {
                checkMsg = checkMsg + t6.Text.ToString() + "，";
            }
            // With no detail log the trailing comma is cut, so "A，C，" becomes "A，C". Otherwise the
            // comma stays and the labels come before a detail-log label and the old text. errLog
            // is overwritten in place, so a retry builds on the previous attempt's text.
            if (string.IsNullOrWhiteSpace(this.errLog))
            {
                this.errLog = checkMsg.Substring(0, checkMsg.Length - 1);
            }
            else
            {
                this.errLog = checkMsg + "详细日志：" + this.errLog;
            }

            try
            {
                // uploadFile returns 404 for no local connection and 500 for a failed upload; this
                // catch covers anything it still throws.
                int statuscode = await uploadFile(liangFilePath, jssFilePath);
                if (statuscode == 404)
                {
                    showFeedErr("网络异常，请检测网络后重试");
                    return;
                }
                else if (statuscode != 200)
                {
                    showFeedErr("反馈异常，请检测网络后重试");
                    return;
                }
            }
            catch (System.Exception exx)
            {
                showFeedErr("反馈异常，请检测网络后重试");
                return;
            }
            // Reached only after both uploads report 200. The bar is set to 100 once UpdateLogMsg
            // returns, whatever its outcome.
            await UpdateLogMsg();
            this.updateProgressBar.Value = 100;
        }

        /// <summary>
        /// Uploads each non-blank path in turn to the same endpoint, liang first, and stores the
        /// parsed replies in upload and jssUpload. It returns 404 when HttpUtility reports no local
        /// connection, 500 if either upload or parse throws, and 200 otherwise. A blank path skips
        /// its upload and leaves its field unchanged.
        /// </summary>
        private async Task<int> uploadFile(string liangPath, string jssPath)
        {
            if (!HttpUtility.LocalConnectionStatus())
            {
                return 404;
            }
            try {
                if (!string.IsNullOrWhiteSpace(liangPath))
                {
                    this.response = await this.webClient.UploadFileTaskAsync(HttpUtility.UPLOAD_URL, "POST", liangPath);
                    // Decoded with the system default code page before JSON parsing; a body of
                    // "null" yields a null result, which UpdateLogMsg handles.
                    string retStr = System.Text.Encoding.Default.GetString(this.response);
                    upload = JsonConvert.DeserializeObject<UploadRet>(retStr);
                }
                

                if (!string.IsNullOrWhiteSpace(jssPath))
                {
                    this.jssresponse = await this.webClient.UploadFileTaskAsync(HttpUtility.UPLOAD_URL, "POST", jssPath);
                    string retjssStr = System.Text.Encoding.Default.GetString(this.jssresponse);
                    jssUpload = JsonConvert.DeserializeObject<UploadRet>(retjssStr);
                }
                
            }
            catch (System.Exception ex) {
                return 500;
            }
            return 200;
        }

        /// <summary>
        /// Synchronous single-file variant that returns the same 404/500/200 codes; type 0 stores
        /// the reply in upload and any other value stores it in jssUpload.
        /// </summary>
        private int uploadfile2(string path , int type) {
            if (!HttpUtility.LocalConnectionStatus())
            {
                return 404;
            }
            try
            {
                byte[] retByte = this.webClient.UploadFile(HttpUtility.UPLOAD_URL, "POST", path);
                string retStr = Encoding.Default.GetString(retByte);
                if (type == 0)
                {
                    upload = JsonConvert.DeserializeObject<UploadRet>(retStr);
                }
                else {
                    jssUpload = JsonConvert.DeserializeObject<UploadRet>(retStr);
                }
            }
            catch (System.Exception ex)
            {
                return 500;
            }
            return 200;
        }

        /// <summary>
        /// 更新日志信息
        /// </summary>
        private async Task UpdateLogMsg()
        {
            if (!HttpUtility.LocalConnectionStatus())
            {
                showFeedErr("网络异常，请检测网络后重试");
                return;
            }

            try
            {

                string fileInfo = "";
                string jssFileInfo = "";
                // If either upload result is null, both file infos fall back to empty, so one
                // failed parse also drops the other file's info.
                try
                {
                    fileInfo = upload.file_info;
                    jssFileInfo = jssUpload.file_info;
                }
                catch (System.Exception ex)
                {
                    fileInfo = "";
                    jssFileInfo = "";
                }

                // The sign covers token, OS, RAM, version, errLog and fileInfo in that order;
                // fileinfo2 and skuId are sent but not included in it.
                string sign = HttpUtility.GetMD5X2(HttpUtility.TOKEN + HttpUtility.GetOsVersion() + HttpUtility.GetMemerySize() + HttpUtility.APP_VERSION + errLog + fileInfo);
                System.Collections.Specialized.NameValueCollection pas = new System.Collections.Specialized.NameValueCollection();
                pas.Add("token", HttpUtility.TOKEN);
                pas.Add("machineOS", HttpUtility.GetOsVersion());
                pas.Add("machineRAM", HttpUtility.GetMemerySize());
                pas.Add("version", HttpUtility.APP_VERSION);
                pas.Add("errorLog", errLog);
                pas.Add("fileInfo", fileInfo);
                pas.Add("fileinfo2", jssFileInfo);
                pas.Add("skuId", skuID.ToString());
                pas.Add("sign", sign);

                // The blocking post runs on a pool thread, and the await resumes on the UI thread,
                // so the show methods below can touch controls.
                string retJson = await Task.Run(() => HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_LOG_ERROR, pas, 300000));

                if (string.IsNullOrWhiteSpace(retJson))
                {
                    showFeedErr("网络异常，请检测网络后重试");
                    return;
                }
                Loginfo logret = JsonConvert.DeserializeObject<Loginfo>(retJson);
                if (null == logret)
                {
                    showFeedErr("网络异常，请检测网络后重试");
                    return;
                }
                // Server code 200 means success, and 1101 and 1102 both mean an expired login; any
                // other code is shown to the user.
                if (200 == logret.code)
                {
                    showFeedOK("反馈成功，非常感谢你的反馈");

                    return;
                }
                else if (1101 == logret.code)
                {
                    showFeedErr("登录信息过期，请重启产品");
                    return;
                }
                else if (1102 == logret.code)
                {
                    showFeedErr("登录信息过期，请重启产品");
                    return;
                }
                showFeedErr("反馈异常，请联系客服，错误码：" + logret.code);
                return;
            }
            catch (System.Exception ex)
            {
                // Unexpected failures are logged and shown in a message box, but the form stays
                // disabled.
                GalriVia.Common.ApplicationLogHelper.Error(ex);
                System.Windows.MessageBox.Show("反馈异常，请联系客服获取支持", "错误提示");

            }
        }

        private void openHelpDoc(object sender, RoutedEventArgs e)
        {
            try
            {
                // skuID 10 picks one page and every other value picks the other. Process.Start
                // with a URL opens it in the default browser; any failure is logged and reported.
                if (skuID == 10)
                {
                    System.Diagnostics.Process.Start(@"https://www.product-site.example/doc_20.html");
                }
                else
                {
                    System.Diagnostics.Process.Start(@"https://www.product-site.example/doc.html");
                }
            }
            catch (System.Exception ex)
            {
                GalriVia.Common.ApplicationLogHelper.Error(ex);
                System.Windows.MessageBox.Show("打开文档失败，在你的电脑没有找到浏览器，请自行访问图审助手官网 WWW.PRODUCT-SITE.EXAMPLE 查看", "错误提示");

            }
        }

    }
}
