/*
 * Both the button click handler and the left-button-down handler just call Close, so either one
 * dismisses this window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalriVia.App.Views.Windows
{
	public partial class CheckUseArea : System.Windows.Window
	{
		public CheckUseArea()
		{
			InitializeComponent();
		}

		private void gloabIMNotice_btn_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			base.Close();
		}

		private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			base.Close();
		}
	}
}
