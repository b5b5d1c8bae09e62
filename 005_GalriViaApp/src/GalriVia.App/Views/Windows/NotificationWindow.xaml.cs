/*
 * Shows a notice with an optional title and an optional link button. The constructors chain from
 * title and content, to content only, to the bare XAML, so each one builds on the previous.
 * Calling setUserBtn reveals the button; clicking it opens its stored address, if any, and closes
 * the window.
 */
using System.Windows;
using GalriVia.App.Common;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// 启动时的系统通知（服务器启动配置的 window_*）：标题、内容，可带一个打开网址的按钮
    /// </summary>
    public partial class NotificationWindow : Window
    {
        private string btnUrl = string.Empty;

        public NotificationWindow()
        {
            InitializeComponent();
        }

        public NotificationWindow(string content) : this()
        {
            tb_Content.Text = content;
        }

        public NotificationWindow(string title, string content) : this(content)
        {
            // The title goes to both the window caption and the tb_Title text block.
            Title = title;
            tb_Title.Text = title;
        }

        /// <summary>显示按钮：文字为 btnVal，点击后打开 btnUrl 并关闭通知</summary>
        public void setUserBtn(string btnVal, string btnUrl)
        {
            // The address is kept for openUserUrl; calling this again replaces both the text and
            // the address.
            this.btnUrl = btnUrl;
            btn_User.Content = btnVal;
            btn_User.Visibility = Visibility.Visible;
        }

        private void openUserUrl(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace address skips opening, but the window still closes.
            if (!string.IsNullOrWhiteSpace(btnUrl))
                Win.openHelpUrl(btnUrl);
            Close();
        }

        private void closeWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
