/*
 * Plain window that closes from its button and is dragged by its title grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// FileView.xaml 的交互逻辑
    /// </summary>
    public partial class FileView : Window
    {
        public FileView()
        {
            InitializeComponent();
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Grid_Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so it runs from this handler.
            this.DragMove();
        }
    }
}
