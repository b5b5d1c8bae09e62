/*
 * Code-behind for a notice window that closes either from its button or from a click on an image,
 * with no other logic.
 */
using System.Windows;
using System.Windows.Input;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// UseAttention.xaml 的交互逻辑
    /// </summary>
    public partial class UseAttention : Window
    {
        public UseAttention()
        {
            InitializeComponent();
        }

        private void gloabIMNotice_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
