/*
 * On close, puts back the owner's content, taken from the first child of the Grid that wraps it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalriVia.App.Views.Pop
{
	/// <summary>
	///     Scan.xaml 的交互逻辑
	/// </summary>
	public partial class Scan : Window
	{
		public Scan()
		{
			InitializeComponent();
		}

		private void windowClose(object sender, System.ComponentModel.CancelEventArgs e)
		{
			var grid = Owner.Content as Grid;
			var content = VisualTreeHelper.GetChild(grid, 0) as UIElement;
			// The element must leave the grid first, because it can have only one parent.
			grid.Children.Remove(content);
			Owner.Content = content;
		}

		private void closePop(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
