/*
 * Closes this window when its left-button-down handler fires; everything shown comes from the
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalriVia.App.Views
{
	public partial class UseAttention : System.Windows.Window
	{
		public UseAttention()
		{
			InitializeComponent();
		}

		private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			base.Close();
		}
	}
}
