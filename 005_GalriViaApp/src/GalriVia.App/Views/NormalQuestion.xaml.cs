/*
 * Static help window that closes when its image is clicked with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace GalriVia.App.Views
{
    public partial class NormalQuestion : Window
    {
        public NormalQuestion()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 鼠标点击关闭
        /// </summary>
        /// <param name="sender"></param>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
