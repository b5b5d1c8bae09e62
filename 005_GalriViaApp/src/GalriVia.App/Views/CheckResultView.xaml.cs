/*
 * Result window whose toPDF handler asks for a save path, with PDFtitle's text as the default
 * name. It passes resultText, that path and the Title text to FileOperateProxy.CovertStringToPdf.
 * On success it shows the saved path, and on failure it shows the exception's full text.
 */
using Microsoft.Win32;
using GalriVia.App.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalriVia.App.Views
{
    /// <summary>
    /// CheckResultView.xaml 
    /// </summary>
    public partial class CheckResultView : Window
    {
        public CheckResultView()
        {
            InitializeComponent();
        }
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void toPDF(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "PDF文档(*.PDF)|*.PDF"; 
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            dialog.RestoreDirectory = true;
            dialog.FileName = PDFtitle.Text;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    FileOperateProxy.CovertStringToPdf(resultText.Text, dialog.FileName, Title.Text.ToString());
                    MessageBox.Show("PDF报告已成功保存至以下路径：\n" + dialog.FileName, "操作提示");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("导出PDF遇到错误，请联系客服。错误详情：" + ex.ToString(), "操作提示");
                }
            }
        }
    }
}
