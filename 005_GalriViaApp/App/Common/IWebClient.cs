using System;
using System.Net;

namespace GalriVia.Common
{
    /// <summary>
    /// 带超时的 WebClient（上传文件、提交表单）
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

        protected override WebRequest GetWebRequest(Uri address)
        {
            var result = (HttpWebRequest)base.GetWebRequest(address);
            result.Timeout = this._timeout;
            result.ReadWriteTimeout = this._timeout;
            return result;
        }
    }
}
