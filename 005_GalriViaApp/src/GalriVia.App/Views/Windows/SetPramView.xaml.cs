/*
 * Code-behind for a WPF window that picks a construction class from three checkable options. Each
 * Checked handler records that option's caption. The OK button copies the caption to
 * Fabric.ConstrutionClass. Closing through the image leaves that value untouched.
 */
using System.Windows;
using System.Windows.Input;
using GalriVia.Common;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// SetPramView.xaml 的交互逻辑
    /// </summary>
    public partial class SetPramView : Window
    {
        /// <summary>
        /// Holds the last checked option's caption. It starts as 住宅 if nothing is checked before
        /// OK.
        /// </summary>
        private string ConstructClass = "住宅";

        public SetPramView()
        {
            InitializeComponent();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           
            Close();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            Fabric.ConstrutionClass = ConstructClass;
            Close();
        }

        private void kzdj_1_Checked(object sender, RoutedEventArgs e)
        {
            // The Content text itself becomes the stored value, so editing a caption in XAML
            // changes what is saved.
            ConstructClass = kzdj_1.Content.ToString();
        }

        private void kzdj_2_Checked(object sender, RoutedEventArgs e)
        {
            ConstructClass = kzdj_2.Content.ToString();
        }

        private void kzdj_3_Checked(object sender, RoutedEventArgs e)
        {
            ConstructClass = kzdj_3.Content.ToString();
        }
    }
}
