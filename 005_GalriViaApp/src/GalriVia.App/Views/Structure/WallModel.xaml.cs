/*
 * Modal dialog that collects one text value: confirming stores the trimmed input and reports true,
 * cancelling reports false, so the caller reads defaultGroup after ShowDialog returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// WallModel.xaml 的交互逻辑
    /// </summary>
    public partial class WallModel : Window
    {

        /// <summary>
        /// Left unchanged on cancel, so only read it after a true result.
        /// </summary>
        public string defaultGroup = "";

        public WallModel()
        {
            InitializeComponent();
        }

        private void sureInput(object sender, RoutedEventArgs e)
        {
            defaultGroup = this.defaultGroupIpt.Text.Trim();
            // This becomes the return value of ShowDialog for the caller.
            this.DialogResult = true;
            this.Close();
        }

        private void cancelInput(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
