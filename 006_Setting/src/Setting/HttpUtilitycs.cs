/*
 * Checks whether the machine is online and posts form data to a remote setup endpoint, returning
 * the response text. The request goes through IWebClient, a WebClient whose requests carry a
 * per-instance timeout. The base URL and API_SETUP are concatenated by the caller. Post swallows
 * every exception and then returns whatever text it had, so callers must treat an empty string as
 * failure.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace GetMachineInfo
{
    public static class HttpUtilitycs
    {
        public static string API_URL_2019 = "http://www.install-stats.example";

        #region ==============  网络状态检测  ==============

        /// <summary>
        /// 检测网络状态;
        /// </summary>
        /// <returns></returns>
        public static bool LocalConnectionStatus()
        {
            // Receives the connection flags that InternetGetConnectedState fills in. The method
            // returns true only when the call succeeds and the modem or LAN bit is set, so any
            // other flag on its own gives false.
            int dwFlag = 0;

            if (!InternetGetConnectedState(ref dwFlag, 0))
            {
                return false;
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

        //创建 常量 Const int ...  的 判断 数值 ，用来检测系统 是否联网：

        private const int INTERNET_CONNECTION_MODEM = 1;
        private const int INTERNET_CONNECTION_LAN = 2;
        //创建 属性 internal static bool ...  的 判断 数值，用来检测是否联网 ：

        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        #endregion

        #region ==============  开机安装登记  ==============

        /// <summary>
        /// 提交POST并获取返回Json
        /// </summary>
        /// <returns></returns>
        public static string Post(string url, NameValueCollection VarPost, int expTime = 45000)
        {
            string strJson = "";
            try
            {
                //增加超时设置

                IWebClient IwC = new IWebClient(expTime);
                // Sends VarPost as form fields in a POST and blocks until the body arrives or the
                // timeout passed to IWebClient expires.
                byte[] byResult = IwC.UploadValues(url, "POST", VarPost);
                strJson = System.Text.Encoding.UTF8.GetString(byResult);
                // A body that does not start with '{' loses exactly one leading character, such as
                // a byte order mark. An empty body makes strJson[0] throw, and the catch then
                // returns the empty decoded string.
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

        public static string API_SETUP = "/api/bootup/setup";

        #endregion
    }
}

namespace GetMachineInfo
{
    /// <summary>
    /// WebClient subclass that applies one timeout in milliseconds to every request it creates. The
    /// default is 60000 when no value is given.
    /// </summary>
    public class IWebClient : WebClient
    {
        private int _timeout; //超时

        /// <summary>
        /// 超时时间(毫秒)
        /// </summary>
        public int Timeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                _timeout = value;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public IWebClient()
        {
            this._timeout = 60000;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="timeout">超时时间(毫秒)</param>
        public IWebClient(int timeout)
        {
            this._timeout = timeout;
        }

        /// <summary>
        /// Sets both the response Timeout and the stream ReadWriteTimeout, so a slow download is
        /// also bounded by the same limit. The cast assumes an HTTP or HTTPS address.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            var result = (HttpWebRequest)base.GetWebRequest(address);
            result.Timeout = this._timeout;
            result.ReadWriteTimeout = this._timeout;
            return result;
        }
    }
}
