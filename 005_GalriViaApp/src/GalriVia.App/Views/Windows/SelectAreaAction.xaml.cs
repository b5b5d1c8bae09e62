/*
 * Code-behind for a WPF dialog that closes from either an image click or a next-step button. In
 * both paths, when the remember box is ticked, it first writes isBeamOneSelectAreaAction=1 under
 * the Setting section of layer.ini in the HttpUtility.INI_PATH folder.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using GalriVia.Common;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// SelectAreaAction.xaml 的交互逻辑
    /// </summary>
    public partial class SelectAreaAction : Window
    {
        public SelectAreaAction()
        {
            InitializeComponent();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // IsChecked is a nullable bool, so an unchecked box and an indeterminate box both skip
            // the write.
            if (remember.IsChecked == true)
            {
                Ini inis = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
                inis.Write("Setting", "isBeamOneSelectAreaAction", "1");
            }
            this.Close();
        }

        private void nextStep_Click(object sender, RoutedEventArgs e)
        {
            if (remember.IsChecked == true)
            {
                Ini inis = new Ini(Path.Combine(HttpUtility.INI_PATH, "layer.ini"));
                inis.Write("Setting", "isBeamOneSelectAreaAction", "1");
            }
            this.Close();
        }
    }
}
