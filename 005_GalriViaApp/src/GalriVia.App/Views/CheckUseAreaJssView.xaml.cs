/*
 * Window that only shows its XAML content and closes itself when its image is clicked with the
 * left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace GalriVia.App.Views
{
    /// <summary>
    /// CheckUseAreaJssView.xaml 
    /// </summary>
    public partial class CheckUseAreaJssView : Window
    {
        public CheckUseAreaJssView()
        {
            InitializeComponent();
        }
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
