/*
 * Shows a notice whose button counts down 15 seconds before it can be used. After that, either the
 * button or the image closes the window, first writing isBeamOneOpenFile=1 to layer.ini if the
 * remember box is checked. Closing moves the first visual child of the owner's Grid content back
 * to be the owner's direct content.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using GalriVia.Common;
using System.ComponentModel;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// OpenFileNotice.xaml 的交互逻辑
    /// </summary>
    public partial class OpenFileNotice : Window
    {
        public OpenFileNotice()
        {
            InitializeComponent();
        }

        private void gloabIMNotice_btn_Click(object sender, RoutedEventArgs e)
        {
            if (gloabIMNotice_btn.IsEnabled)
            {
                // IsChecked is a nullable bool, so the == true test skips both unchecked and
                // indeterminate states.
                if (remember.IsChecked == true)
                {
                    Ini ini = new Ini(System.IO.Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
                    ini.Write("Setting", "isBeamOneOpenFile", "1");
                }

                Close();
            }
        }

        /// <summary>
        /// Static, so all instances share it; with 15 the label runs from 15s down to 1s.
        /// </summary>
        static int totalSecond = 15;//总共多少秒

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            for (var i = totalSecond; i > 0; --i)
            {
                gloabIMNotice_btn.Content = string.Format("{0}s", i);
                await Controls.TaskEx.Delay(1000);
            }
            gloabIMNotice_btn.Content = "确定";
            // Until this line the close handlers do nothing, since each checks IsEnabled first.
            gloabIMNotice_btn.IsEnabled = true;
            gloabIMNotice_btn.Background = new SolidColorBrush(Color.FromRgb(38, 128, 235));
            gloabIMNotice_btn.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (gloabIMNotice_btn.IsEnabled)
            {
                if (remember.IsChecked == true)
                {
                    Ini ini = new Ini(System.IO.Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
                    ini.Write("Setting", "isBeamOneOpenFile", "1");
                }

                Close();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var parent = this.Owner.Content as Grid;
            var target = VisualTreeHelper.GetChild(parent, 0) as UIElement;
            // Detaching before reassigning is needed because a WPF element can have only one
            // logical parent.
            parent.Children.Remove(target);
            this.Owner.Content = target;
        }
    }
}
