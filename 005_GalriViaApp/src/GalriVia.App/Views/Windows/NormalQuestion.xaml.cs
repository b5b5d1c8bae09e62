/*
 * A plain dialog window with no logic of its own beyond closing: a click on its button or a left
 * mouse press on its image closes it, and its Loaded handler is left empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalriVia.Common;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// NormalQuestion.xaml 的交互逻辑
    /// </summary>
    public partial class NormalQuestion : Window
    {
        public NormalQuestion()
        {
            InitializeComponent();
        }
  
        private void gloabIMNotice_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
