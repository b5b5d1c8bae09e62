/*
 * A static facade for the service endpoints, the user and device data, and the network calls. Full
 * addresses join API_URL_2018, which is Commons.API_ROOT read from layer.ini, with the relative
 * API_* paths. TOKEN, the version and the group values forward to Commons, device data to Device,
 * and posting and connectivity checks to HTTP. INI_PATH, the GalriVia folder under roaming
 * AppData, is the base that Commons uses for layer.ini and the user folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net.NetworkInformation;
using GalriVia.App.Common;
using GalriVia.App.Model.Structure;

namespace GalriVia.Common
{
    /// <summary>
    /// 客户端的接口地址、登录令牌与提交（地址的根即 Commons.API_ROOT，令牌即 Commons.TOKEN）
    /// </summary>
    public static class HttpUtility
    {
        #region ==============  地址  ==============

        /// <summary>各接口所在的地址</summary>
        public static string API_URL_2018 => Commons.API_URL_2018;
        /// <summary>服务器主机名（网络检测用）</summary>
        public static string HOST => new Uri(Commons.API_URL_2018).Host;
        /// <summary>上传图纸</summary>
        public static string UPLOAD_URL => Commons.API_URL_2018 + "/api/upload/file";

        /// <summary>账号对某项功能（skuId）的权限</summary>
        public static string API_SUB_AccountCheckPower = "/api/v3.5.5/account/power";
        /// <summary>梁强条（skuId）绑定本机</summary>
        public static string API_SUB_LiangQiangtiaoBind = "/api/v3.5.5/account/bind";
        /// <summary>审查记录</summary>
        public static string API_CHECKHISTORY = "/api/v3.5.5/history/list";
        /// <summary>修改个人资料</summary>
        public static string API_EDITUSERINFO = "/api/v3.5.5/account/edit";
        /// <summary>邀请活动</summary>
        public static string API_GETINVIT = "/api/v3.5.5/campaign/invite";
        /// <summary>我的产品</summary>
        public static string API_GETALLPRODUCT = "/api/v3.5.5/account/product";
        /// <summary>图币记录</summary>
        public static string API_GETALLMONEYRECORD = "/api/v3.5.5/account/coin";
        /// <summary>消息中心、优惠券、订单（个人中心）</summary>
        public static string API_GETMESSAGE = "/api/v3.5.5/account/message";
        /// <summary>
        /// Like every API_* path here, these are mutable static fields relative to API_URL_2018,
        /// not constants; callers concatenate the root and the path themselves.
        /// </summary>
        public static string API_GETCOUPON = "/api/v3.5.5/account/coupon";
        public static string API_GETORDER = "/api/v3.5.5/account/order";
        /// <summary>异常反馈</summary>
        public static string API_LOG_ERROR = "/api/v3.5.5/log/error";
        /// <summary>保存审查结果文件之后登记</summary>
        public static string API_AFTERSAVEFILE = "/api/v3.5.5/file/save";

        #endregion

        #region ==============  用户与本机  ==============

        /// <summary>配置文件（layer.ini）与用户文件的目录</summary>
        public static string INI_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalriVia");
        /// <summary>登录令牌</summary>
        public static string TOKEN { get => Commons.TOKEN; set => Commons.TOKEN = value; }
        /// <summary>客户端版本</summary>
        public static string APP_VERSION => Commons.APP_VERSION;
        /// <summary>
        /// These are read-only views of Commons fields, so the values can only be changed through
        /// Commons.
        /// </summary>
        public static string QQ_GROUP_NUM => Commons.QQ_GROUP_NUM;
        public static string QQ_GROUP_NAME => Commons.QQ_GROUP_NAME;
        /// <summary>个人中心的用户信息</summary>
        public static UserInfo personal_userInfo;
        /// <summary>个人资料的职位选项</summary>
        public static List<string> DATA_POSITION = new List<string>();

        /// <summary>
        /// Device identifiers come from Device, which caches them after its first WMI read.
        /// </summary>
        public static string GetDevice()
        {
            return Device.GetDevice();
        }

        public static string GetOsVersion()
        {
            return Device.GetOsVersion();
        }

        public static string GetMemerySize()
        {
            return Device.GetMemerySize();
        }

        #endregion

        #region ==============  网络  ==============

        /// <summary>
        /// 检测网络状态;
        /// </summary>
        public static bool LocalConnectionStatus()
        {
            return HTTP.LocalConnectionStatus();
        }

        /// <summary>
        /// 提交POST并获取返回Json（失败时为空串）
        /// </summary>
        public static string HttpPostNew(string url, NameValueCollection VarPost, int expTime = 45000)
        {
            // expTime (45000 by default) goes to HTTP.Post unchanged; BaseClass checks the reply
            // with IsNullOrWhiteSpace before it parses it.
            return HTTP.Post(url, VarPost, expTime);
        }

        /// <summary>
        /// 检测服务器：逐个 ping，返回连不上的主机（以逗号分隔），都连得上时为空串
        /// </summary>
        public static string CheckServeStatus(string[] hosts)
        {
            // Hosts are pinged one after another, each once with a 3000 ms timeout, so the total
            // wait grows with the number of unreachable hosts.
            List<string> failed = new List<string>();
            foreach (string host in hosts)
            {
                try
                {
                    using (Ping ping = new Ping())
                    {
                        if (ping.Send(host, 3000).Status != IPStatus.Success)
                            failed.Add(host);
                    }
                }
                catch (Exception)
                {
                    // An exception, such as one from a host name that cannot be resolved, counts
                    // as a failure and does not stop the loop.
                    failed.Add(host);
                }
            }
            // For hosts a, b and c where only b fails, the result is "b".
            return string.Join(",", failed);
        }

        #endregion

        public static string GetMD5X2(string myString)
        {
            return Encryption.GetMD5X2(myString);
        }

        /// <summary>
        /// 选择一个 DWG 图纸（initialDirectory 为起始目录，可为空）；取消时为空串
        /// </summary>
        public static string GetSaveDwgFilePathDialog(string initialDirectory)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "CAD图纸(*.dwg)|*.dwg";
            dialog.RestoreDirectory = true;
            // An empty or null initialDirectory leaves the dialog's own default start folder.
            if (!string.IsNullOrEmpty(initialDirectory))
                dialog.InitialDirectory = initialDirectory;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                return dialog.FileName;
            return string.Empty;
        }
    }
}
