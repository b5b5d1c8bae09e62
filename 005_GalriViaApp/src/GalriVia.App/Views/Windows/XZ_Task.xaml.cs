/*
 * A window that loads its XAML and closes itself when its close button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using GalriVia.App.Common;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// XZ_Task.xaml 的交互逻辑
    /// </summary>
    public partial class XZ_Task : Window
    {
        public XZ_Task()
        {
            this.InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void goTask_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }


    }
}
