/*
 * A wait window that closes itself when its image is left-clicked.
 */
using System.Windows;
using System.Windows.Input;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// WaitView.xaml 的交互逻辑
    /// </summary>
    public partial class WaitView : Window
    {
        public WaitView()
        {
            this.InitializeComponent();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
