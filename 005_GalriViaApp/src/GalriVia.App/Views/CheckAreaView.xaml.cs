/*
 * Window that only shows its XAML content and closes itself on a left click on its image.
 */
using System.Windows;
using System.Windows.Input;

namespace GalriVia.App.Views
{
    /// <summary>
    /// CheckAreaView.xaml 
    /// </summary>
    public partial class CheckAreaView : Window
    {
        public CheckAreaView()
        {
            InitializeComponent();
        }
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
