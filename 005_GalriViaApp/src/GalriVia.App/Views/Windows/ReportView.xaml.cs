/*
 * Code-behind for a borderless-style WPF window: pressing the left mouse button on its title grid
 * drags the window, and a close button shuts it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalriVia.Common;
using Newtonsoft.Json;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// ReportView.xaml 的交互逻辑
    /// </summary>
    public partial class ReportView : Window
    {
		public ReportView()
        {
            InitializeComponent();
        }

        private void Grid_Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this handler's event ensures.
            this.DragMove();
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
