/*
 * Closes this window when its left-button-down handler fires; its shown content is defined only in
 * the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalriVia.App.Views.Windows
{
	public partial class CefNoticeInfo : System.Windows.Window
	{
		private string html = string.Empty;

		public CefNoticeInfo()
		{
			InitializeComponent();
		}

		private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			base.Close();
		}
	}
}
