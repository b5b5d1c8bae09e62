/*
 * A window whose button opens the folder path held in its text box in Windows Explorer, while a
 * left press on its image closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Diagnostics;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// OpenFileFolderMSG.xaml 的交互逻辑
    /// </summary>
    public partial class OpenFileFolderMSG : Window
    {
        public OpenFileFolderMSG()
        {
            InitializeComponent();
        }

        private void gloabIMNotice_btn_Click(object sender, RoutedEventArgs e)
        {
            // Empty or nonexistent paths are ignored, and the window stays open either way.
            if (!string.IsNullOrEmpty(tb_Content.Text) && Directory.Exists(tb_Content.Text))
            {
                Process.Start("explorer.exe", tb_Content.Text);
            }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
