/*
 * Dialog that uploads a drawing file and then submits an agent review request for it.
 * BackupsDwgToServer takes a path from HttpUtility, posts the file to UPLOAD_URL with WebClient
 * and parses the JSON reply into the upload field. It sets IsUpload only on code -1.
 * Button_Click_1 checks the level selection, the hntLevelBox text and IsUpload, then posts a
 * signed form that reuses the upload reply's file_info. On a 200 reply it hides this window while
 * AgentCheckResultView runs modally. Closing moves the owner's first grid child back to be the
 * owner's content.
 */
using System;
using System.Text;
using System.Linq;
using System.Net;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using GalriVia.App.Model.Structure;
using Newtonsoft.Json;
using GalriVia.Common;
using GalriVia.App.Common;
using GalriVia.App.Views.Windows;
using System.Net.Cache;
using GalriVia.App.Model;

namespace GalriVia.App.Views
{
    public partial class AgentCheckView : Window
    {
        /// <summary>
        /// Reply from the last upload. Button_Click_1 sends its file_info and also hashes it into
        /// the sign.
        /// </summary>
        private UploadRet upload = new UploadRet();
        string jsondata = "";
        /// <summary>
        /// Set only when an upload reply carries errorcode -1. Nothing in this class sets it back
        /// to false.
        /// </summary>
        private bool IsUpload = false;
        /// <summary>
        /// Bare file name of the last chosen path. It is sent as file_name and is part of the
        /// signed string.
        /// </summary>
        string fileName = "";
        public AgentCheckView()
        {
            InitializeComponent();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            BackupsDwgToServer();
        }
        private void BackupsDwgToServer()
        {
            try
            {
                string filePath = HttpUtility.GetSaveDwgFilePathDialog("");
                // Splitting on backslash and keeping the last piece drops the folders, e.g.
                // C:\plans\a.dwg gives a.dwg.
                string[] listSplit = filePath.Split('\\');
                fileName = listSplit.Last();
                WebClient client = new WebClient();
                // UploadFile posts the file as a multipart form with POST and returns the response
                // body as bytes.
                byte[] result = client.UploadFile(HttpUtility.UPLOAD_URL, "POST", filePath);
                jsondata = Encoding.Default.GetString(result);
                upload = JsonConvert.DeserializeObject<UploadRet>(jsondata);
                int errorCode = upload.errorcode;
                // Only -1 enables submission. Codes 10 and 20 report a missing file and a size
                // limit, and any other code reports an unknown reply.
                switch (errorCode)
                {
                    case 10:
                        System.Windows.Forms.MessageBox.Show("没有上传文件");
                        break;
                    case 20:
                        System.Windows.Forms.MessageBox.Show("文件超过大小限制");
                        break;
                    case -1:
                        IsUpload = true;
                        System.Windows.Forms.MessageBox.Show("图纸上传成功");
                        break;
                    default:
                        System.Windows.Forms.MessageBox.Show("上传遇到未知返回");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from picking, uploading or parsing is only logged, with no message
                // to the user. IsUpload keeps its previous value.
                ApplicationLogHelper.Error(ex);
            }
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is zero-based, so the first entry becomes "1". With no selection it is
            // -1 and gives "0", but the check below returns before that value is used.
            int kzLeveInt = CzLevelBox.SelectedIndex + 1;
            string kzLevel = kzLeveInt.ToString();
            string hntChar = hntLevelBox.Text.ToString();
            if (CzLevelBox.SelectedIndex < 0)
            {
                System.Windows.Forms.MessageBox.Show("请选择抗震等级");
                return;
            }
            else if (hntChar == "")
            {
                System.Windows.Forms.MessageBox.Show("请选择混凝土编号");
                return;
            }
            else if (!IsUpload)
            {
                System.Windows.Forms.MessageBox.Show("请上传图纸");
                return;
            }
            else
            {
                NameValueCollection nc = new NameValueCollection();
                nc.Add("token", HttpUtility.TOKEN);
                // skuId is fixed at "10", and the same literal appears in the signed string below.
                nc.Add("skuId", "10");
                nc.Add("kzLevel", kzLevel);
                nc.Add("hntChar", hntChar);
                nc.Add("mark", Remarktext.Text.ToString());
                nc.Add("file_name", fileName);
                nc.Add("file_info", upload.file_info);
                // The sign is GetMD5X2 over token, "10", level, hntChar, remark, file name and
                // file_info, concatenated in that order with no separators. Any change to a posted
                // field or to its order has to be matched in this string.
                string md5 =HttpUtility.GetMD5X2(HttpUtility.TOKEN.ToString() +"10"+kzLevel.ToString()+ hntChar.ToString()+ Remarktext.Text.ToString() +fileName.ToString()+ upload.file_info.ToString());
                nc.Add("sign", md5);
                // Posts with a 45000 timeout argument. An empty reply or "-1000" ends the handler
                // without a message.
                jsondata = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + "/api/v3.3.5/agent/submit", nc, 45000);
                if (jsondata == "" || jsondata == "-1000")
                {
                    return;
                }
                AgentCheckRet res = JsonConvert.DeserializeObject<AgentCheckRet>(jsondata);
                // A reply that deserializes to null gets the connection-failure message.
                if (null == res)
                {
                    System.Windows.Forms.MessageBox.Show("登录失败，服务器连接不上，请检查网络后再试！");
                    return;
                }
                int resCode = res.code;
                // 200 opens the result view and 1801 reports the monthly count as used up. The
                // other listed codes share one failure message, and unlisted codes do nothing.
                switch (resCode)
                {
                    case 200:
                        AgentCheckResultView cv = new AgentCheckResultView();
                        // This window is hidden while the modal result view runs and is shown
                        // again once ShowDialog returns.
                        this.Visibility = Visibility.Hidden;
                        cv.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        cv.Owner = this;
                        cv.ShowDialog();
                        this.Visibility = Visibility.Visible;
                        break;
                    case 1101:
                        System.Windows.Forms.MessageBox.Show("代审信息提交失败");
                        break;
                    case 1201:
                        System.Windows.Forms.MessageBox.Show("代审信息提交失败");
                        break;
                    case 1301:
                        System.Windows.Forms.MessageBox.Show("代审信息提交失败");
                        break;
                    case 1401:
                        System.Windows.Forms.MessageBox.Show("代审信息提交失败");
                        break;
                    case 1601:
                        System.Windows.Forms.MessageBox.Show("代审信息提交失败");
                        break;
                    case 1701:
                        System.Windows.Forms.MessageBox.Show("代审信息提交失败");
                        break;
                    case 1801:
                        System.Windows.Forms.MessageBox.Show("本月代审次数已用完");
                        break;
                    case 1901:
                        System.Windows.Forms.MessageBox.Show("代审信息提交失败");
                        break;
                    default:
                        break;
                }
            }
        }
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 加载主窗体  
            var grid = this.Owner.Content as Grid;
            var stackPanel = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            //移除起始页
            grid.Children.Remove(stackPanel);
            this.Owner.Content = stackPanel;
        }
    }
}
