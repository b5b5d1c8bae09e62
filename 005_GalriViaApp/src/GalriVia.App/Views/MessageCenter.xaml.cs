/*
 * Loads the account's messages from the server while the page is being constructed and binds them
 * to ListBox_Message. Both constructors run InitializeComponent before loading, because loading
 * writes to a control that the XAML creates. The minimize and close handlers act on the owning
 * window, not on the page.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using GalriVia.Common;

namespace GalriVia.App.Views
{
    /// <summary>
    /// 个人中心-消息中心：账号收到的消息
    /// </summary>
    public partial class MessageCenter : Page
    {
        private PersonalCenter _parentWin = null;
        public PersonalCenter ParentWindow
        {
            get { return this._parentWin; }
            set { this._parentWin = value; }
        }

        private List<string> this_Clicks;

        /// <summary>由地址打开（个人中心 flag 4）</summary>
        public MessageCenter()
        {
            this.this_Clicks = new List<string>();
            InitializeComponent();
            this.loadMessage();
        }

        /// <summary>
        /// Because of ref, the field holds the caller's own list object, so items added through
        /// either reference are seen by both.
        /// </summary>
        public MessageCenter(ref List<string> m_Clicks)
        {
            this.this_Clicks = m_Clicks;
            InitializeComponent();
            this.loadMessage();
        }

        private void loadMessage()
        {
            List<MessageRecord> messages = new List<MessageRecord>();
            NameValueCollection reqPara = new NameValueCollection();
            reqPara.Add("token", HttpUtility.TOKEN);
            // The post is synchronous, so the constructor does not return until HttpPostNew has
            // produced a string.
            string retStr = HttpUtility.HttpPostNew(HttpUtility.API_URL_2018 + HttpUtility.API_GETMESSAGE, reqPara, 45000);
            // On either of these return values the method leaves before ItemsSource is assigned,
            // so the list stays unbound and no notice is shown.
            if (retStr == "" || retStr == "-1000") return;
            GetMessageRet retObj = JsonConvert.DeserializeObject<GetMessageRet>(retStr);
            if (null == retObj)
            {
                MessageBox.Show("登录失败，服务器连接不上，请检查网络后再试！");
                return;
            }
            // Only errorcode -1 fills the list. Codes 1 and 10 show a notice, and any other code
            // shows nothing. Every path that reaches the switch still sets ItemsSource, to an
            // empty list when nothing was added.
            switch (retObj.errorcode)
            {
                case -1:
                    foreach (GetMessage item in retObj.message)
                    {
                        messages.Add(new MessageRecord { Title = item.message_title, Content = item.message_content, Date = item.message_time });
                    }
                    break;
                case 1: MessageBox.Show("系统维护中,请稍后重试!"); break;
                case 10: MessageBox.Show("token不正确!"); break;
            }
            this.ListBox_Message.ItemsSource = messages;
        }

        private Window ownerWindow()
        {
            // Uses ParentWindow when the opener set it; otherwise Window.GetWindow looks for the
            // window that hosts this page.
            return (Window)this._parentWin ?? Window.GetWindow(this);
        }

        private void btnMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ownerWindow().WindowState = WindowState.Minimized;
        }

        private void btnClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ownerWindow().Close();
        }
    }
}
