/*
 * Notice window whose confirm button closes it only after a countdown; on closing, it puts the
 * owner's original content back.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// Interaction logic for ImportentNoticeView.xaml
    /// </summary>
    public partial class ImportentNoticeView : Window
    {
        private static int totalSecond = 20;
        public ImportentNoticeView()
        {
            InitializeComponent();
        }

        private void gloabIMNotice_btn_Click(object sender, RoutedEventArgs e)
        {
            // The button stays inactive until Window_Loaded enables it at the end of the
            // countdown.
            if (this.gloabIMNotice_btn.IsEnabled == true)
            {
                this.Close();
            }
        }
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With totalSecond at 20, the button shows 20, 19 … 1, about one second each, and the
            // await keeps the UI responsive.
            for (int i = totalSecond; i > 0; i--)
            {
                this.gloabIMNotice_btn.Content = string.Format("确定({0})", i);
                await GalriVia.App.Controls.TaskEx.Delay(1000);
            }
            this.gloabIMNotice_btn.Content = "确定";
            this.gloabIMNotice_btn.IsEnabled = true;
            this.gloabIMNotice_btn.Background = new SolidColorBrush(Color.FromRgb(38, 128, 235));
            this.gloabIMNotice_btn.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Owner must be set, and its Content must be a Grid whose first child is the original
            // content. That child is removed first, because a WPF element can't have two parents,
            // and then becomes Content again.
            Grid grid = Owner.Content as Grid;
            UIElement old = VisualTreeHelper.GetChild(grid, 0) as UIElement;
            grid.Children.Remove(old);
            this.Owner.Content = old;
        }
    }
}
