/*
 * Help pop-up that shows a contact group label built from Commons and opens a help page in the
 * default browser. An optional numeric id picks which page opens.
 */
using System.Windows;
using GalriVia.App.Common;

namespace GalriVia.App.Views.Pop
{
	/// <summary>
	///     Operation.xaml 的交互逻辑
	/// </summary>
	public partial class Operation : Window
	{
		private string docURL = "https://www.help-portal.example/doc_20.html";

		public Operation()
		{
			InitializeComponent();
			qqGroup.Text = Commons.QQ_GROUP_NAME + "：" + Commons.QQ_GROUP_NUM;
		}

		public Operation(int skuId)
		{
			// Only ids 30, 20 and 60 change the page; any other id keeps the default, as the
			// parameterless constructor does.
			if (skuId == 30)
			{
				docURL = "https://www.help-portal.example/doc_24.html";
			}
			else if (skuId == 20)
			{
				docURL = "https://www.help-portal.example/doc_35.html";
			}
			else if (skuId == 60)
			{
				docURL = "https://www.help-portal.example/doc_39.html";
			}

			InitializeComponent();
			qqGroup.Text = Commons.QQ_GROUP_NAME + "：" + Commons.QQ_GROUP_NUM;
		}

		private void openHelpDoc(object sender, RoutedEventArgs e)
		{
			try
			{
				// Handing a URL to Process.Start opens it with the system's default handler; any
				// failure falls into the catch below.
				System.Diagnostics.Process.Start(docURL);
			}
			catch
			{
				MessageBox.Show("打开文档失败，在你的电脑没有找到浏览器，请自行访问官网 WWW.HELP-PORTAL.EXAMPLE 查看", "错误提示");
			}
		}

		private void closeHelp(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult needs the window to have been opened with ShowDialog, which
			// then returns true.
			DialogResult = true;
			Close();
		}
	}
}
