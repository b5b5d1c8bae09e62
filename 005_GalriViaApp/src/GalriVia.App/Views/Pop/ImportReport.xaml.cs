/*
 * Popup window that closes on a mouse event and exports its result text to a PDF at a path the
 * user picks, reporting success or failure in a message box.
 */
using System;
using GalriVia.App.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalriVia.App.Views.Pop
{
    /// <summary>
    /// ImportReport.xaml 的交互逻辑
    /// </summary>
    public partial class ImportReport : Window
    {
        public ImportReport()
        {
            InitializeComponent();
        }
        private void closeWindow(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void importPDF(object sender, RoutedEventArgs e)
        {
            // A null or empty path from the save dialog skips the export entirely.
            string outFile = GalriVia.App.Common.Win.openOutFile("PDF文档(*.PDF)|*.PDF", reportTitle.Text.ToString());
            if (!string.IsNullOrEmpty(outFile))
            {
                try
                {
                    GalriVia.App.Common.IFile.CovertStringToPdf(resultText.Text, outFile, windowTitle.Text.ToString());
                    MessageBox.Show("PDF报告已成功保存至以下路径：\n" + outFile, "操作提示");
                }
                catch (Exception ex)
                {
                    // Any conversion exception is caught and its full text shown, so the window
                    // stays open.
                    MessageBox.Show("导出PDF遇到错误，请联系客服。错误详情：" + ex.ToString(), "操作提示");
                }
            }
        }
    }
}
