/*
 * Logon window closed by clicking an image; on closing, it restores the owner's original content.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Security.Principal;
namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// LogonView.xaml 的交互逻辑
    /// </summary>
    public partial class LogonView : Window
    {

        public LogonView()
        {
            InitializeComponent();       
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Requires an Owner whose Content is a Grid whose first visual child is the original
            // content; it is detached before being reassigned, since an element can't have two
            // parents.
            Grid grid = Owner.Content as Grid;
            UIElement old = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            grid.Children.Remove(old);
            this.Owner.Content = old;
        }
    }
}
