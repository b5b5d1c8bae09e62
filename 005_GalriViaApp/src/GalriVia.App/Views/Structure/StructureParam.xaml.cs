/*
 * A WPF dialog that gathers three settings into public string fields, which the caller reads after
 * ShowDialog returns. The fields are a concrete grade taken from a checked radio button's label, a
 * seismic level code from another radio group, and the trimmed text of defaultGJ. The radio
 * handlers update their fields each time the selection changes. qsgj is set only when OK is
 * pressed, so after Cancel it stays empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// StructureParam.xaml 的交互逻辑
    /// </summary>
    public partial class StructureParam : Window
    {
        /// <summary>
        /// These defaults stay in place unless a radio button raises its Checked event.
        /// </summary>
        public string hntbh = "C30";
        public string kzdj = "3";
        public string qsgj = "";
        public StructureParam()
        {
            InitializeComponent();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            qsgj = defaultGJ.Text.Trim();
            // Setting DialogResult makes ShowDialog return true, and the caller uses that to tell
            // OK from Cancel.
            this.DialogResult = true;
            this.Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void kzdj_Checked(object sender, RoutedEventArgs e)
        {
            var radioBtn = (sender as RadioButton);
            switch (radioBtn.Content.ToString())
            {
                case "一级抗震":
                    kzdj = "1";
                    break;
                case "二级抗震":
                    kzdj = "2";
                    break;
                case "四级抗震":
                    kzdj = "4";
                    break;
                // Any label not matched above gives "3", the same as the field's starting value.
                default:
                    kzdj = "3";
                    break;
            }
        }

        private void hntbh_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radioBtn = sender as RadioButton;
            // The label text is stored exactly as it appears, so the grade values come from the
            // button Content.
            hntbh = radioBtn.Content.ToString();
        }
    }
}
