/*
 * Collects the concrete grade, seismic grade and two default text values into public string
 * fields. The radio-button handlers update the grade fields as the choices change. OK copies the
 * trimmed text boxes and closes with DialogResult true, so callers read the fields after
 * ShowDialog returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalriVia.App.Views.Structure
{
 
    public partial class LiangQTSetting : Window
    {

        /// <summary>
        /// 混凝土标号
        /// </summary>
        public String hntbh = "C30";

        /// <summary>
        /// 抗震等级
        /// </summary>
        public String kzdj = "3";

        /// <summary>
        /// Filled from defaultGJ only when OK is clicked, and stays empty on Cancel.
        /// </summary>
        public String qsgj = "";

        /// <summary>
        /// Filled from defaultJM only when OK is clicked.
        /// </summary>
        public String qsjm = "";

        public LiangQTSetting()
        {
            InitializeComponent();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.qsgj = this.defaultGJ.Text.Trim();
            this.qsjm = this.defaultJM.Text.Trim();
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
            string radioMessage = (sender as RadioButton).Content.ToString();
            switch (radioMessage)
            {
                case "一级抗震": kzdj = "1"; break;
                case "二级抗震": kzdj = "2"; break;
                case "四级抗震": kzdj = "4"; break;
                // Any other label, including the third-grade one, falls back to "3", which matches
                // the initial value.
                default: kzdj = "3"; break;
            }
        }

        private void hntbh_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton selBtn = sender as RadioButton;
            // Stores the button's label text unchanged, so that label is the grade string callers
            // receive.
            hntbh = selBtn.Content.ToString();
        }
    }
}
