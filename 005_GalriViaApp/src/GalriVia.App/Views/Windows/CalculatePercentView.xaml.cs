/*
 * Dialog for editing a ratio between 0 and 1. The constructor stores the starting value,
 * Window_Loaded shows it in the text box, and the OK handler validates the input, writing it back
 * and closing only when it is valid.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;

namespace GalriVia.App.Views.Windows
{
	public partial class CalculatePercentView : System.Windows.Window
	{
		/// <summary>
		/// Holds the initial value until a valid OK click replaces it; closing any other way leaves
		/// it unchanged.
		/// </summary>
		public double calculatePercent;

		public CalculatePercentView(double percent)
		{
			InitializeComponent();
			this.calculatePercent = percent;
		}

		private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			this.textBox_percent.Text = this.calculatePercent.ToString();
		}

		private void Popup_CalculatePercent_Close(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			base.Close();
		}

		private void Btn_CalculatePercentOK_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			double num = 0.0;
			// Allows an optional sign, digits and at most one decimal point, e.g. "0.25" or "-.5";
			// exponents and commas fail.
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[+-]?[0-9]*[.]?[0-9]*$");
			string text = this.textBox_percent.Text.Trim();
			if (string.IsNullOrWhiteSpace(text) || !regex.IsMatch(text))
			{
				System.Windows.Forms.MessageBox.Show("请输入0-1之间的计算比例");
			}
			else
			{
				double.TryParse(text, out num);
				// Bounds are inclusive: 0 and 1 are accepted, while 1.5 shows a message and keeps
				// the window open.
				if (num < 0.0 || num > 1.0)
				{
					System.Windows.Forms.MessageBox.Show("请输入0-1之间的数字");
				}
				else
				{
					this.calculatePercent = num;
					base.Close();
				}
			}
		}

		private void TitleDragMove_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			base.DragMove();
		}
	}
}
