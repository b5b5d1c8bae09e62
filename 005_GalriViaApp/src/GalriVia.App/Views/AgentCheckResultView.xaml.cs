using System.Windows;

namespace GalriVia.App.Views
{
    /// <summary>
    /// 代审提交成功的提示（AgentCheckView 提交成功后打开）
    /// </summary>
    public partial class AgentCheckResultView : Window
    {
        public AgentCheckResultView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing ends ShowDialog in AgentCheckView, which then makes itself visible again.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
