using System.Windows;
using System.Windows.Controls;

namespace GalriVia.App.Views.Pop
{
    /// <summary>
    /// AlertConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class AlertConfirm : Window
    {
        /// <summary>
        /// 构造
        /// </summary>
        public AlertConfirm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 提交输入内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sureInput(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult only works when the window was opened with ShowDialog, and it
            // closes the window by itself; under Show it throws InvalidOperationException.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 取消输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelInput(object sender, RoutedEventArgs e)
        {
            // ShowDialog then returns false, so the caller sees this as a cancel.
            this.DialogResult = false;
            this.Close();
        }

        
    }
}
