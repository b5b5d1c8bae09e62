using System;
using System.Collections.Specialized;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using GalriVia.Common;

namespace GalriVia.App.Common
{
    /// <summary>
    /// 网络：联网检测与表单提交
    /// </summary>
    public static class HTTP
    {
        #region ==============  网络状态检测  ==============

        /// <summary>
        /// 检测网络状态;
        /// </summary>
        /// <returns></returns>
        public static bool LocalConnectionStatus()
        {
            int dwFlag = 0;
            try
            {
                if (!InternetGetConnectedState(ref dwFlag, 0))
                {
                    return false;
                }
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // 没有 wininet 的系统：看有没有可用的网卡
                return NetworkInterface.GetIsNetworkAvailable();
            }
            if ((dwFlag & INTERNET_CONNECTION_MODEM) != 0)
            {
                return true;
            }
            if ((dwFlag & INTERNET_CONNECTION_LAN) != 0)
            {
                return true;
            }
            return false;
        }

        private const int INTERNET_CONNECTION_MODEM = 1;
        private const int INTERNET_CONNECTION_LAN = 2;

        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        #endregion

        /// <summary>
        /// 提交POST并获取返回Json（失败时为空串）
        /// </summary>
        /// <returns></returns>
        public static string Post(string url, NameValueCollection VarPost, int expTime = 45000)
        {
            string strJson = "";
            try
            {
                //增加超时设置
                IWebClient IwC = new IWebClient(expTime);
                byte[] byResult = IwC.UploadValues(url, "POST", VarPost);
                strJson = System.Text.Encoding.UTF8.GetString(byResult);
                if (!strJson[0].Equals('{'))
                {
                    strJson = strJson.Remove(0, 1);
                }
            }
            catch (Exception)
            {

            }
            return strJson;
        }
    }
}
