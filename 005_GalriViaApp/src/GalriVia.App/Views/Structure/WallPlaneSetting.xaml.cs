/*
 * Collects wall plane settings in a modal dialog, and the public fields keep their defaults until
 * a handler changes them. Radio button handlers copy the selected label, or a code derived from
 * it, into those fields. Only the cover thickness is typed in; OK validates and stores it, then
 * closes with DialogResult true. Cancel closes with false and does not reset any field.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// WallPlaneSetting.xaml 的交互逻辑
    /// </summary>
    public partial class WallPlaneSetting : Window
    {
        // 底部结构
        public string dibu = "1";
        // 混凝土标号
        public string hunningtu = "C30";
        // 抗震等级
        public string kangzhen = "3";
        // 保护层厚度
        public int baohuceng = 20;
        // 配钢率
        public double peigulv = 0.1;
        public WallPlaneSetting()
        {
            InitializeComponent();
        }

        // 点击确定
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {

            //保护层厚度
            string s1 = this.bhcInput.Text.Trim();
            // Blank input or non-digit input shows a message and keeps the dialog open, leaving
            // baohuceng unchanged.
            if (!string.IsNullOrWhiteSpace(s1))
            {
                if (!IsUnsign(s1))
                {
                    MessageBox.Show("保护层厚度必须为数字", "错误提示");
                    return;
                }
                // Input that reaches this line is digits only, e.g. "25" gives 25.
                baohuceng = Convert.ToInt32(s1);
            }
            else
            {
                MessageBox.Show("请输入保护层厚度", "错误提示");
                return;
            }

            // DialogResult is set only after validation passes, so ShowDialog returns true only
            // for an accepted thickness.
            this.DialogResult = true;
            this.Close();
        }

        // 点击取消
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        // 判断所在区 
        private void checkArea(object sender, RoutedEventArgs e)
        {
            string content = (sender as RadioButton).Content.ToString();
            // Any label other than this one sets "0".
            if (content == "底部加强区")
            {
                dibu = "1";
            }
            else
            {
                dibu = "0";
            }
        }

        private void checkXiShu(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = (sender as RadioButton);
            // The button label itself is the number, e.g. "0.2" gives 0.2.
            peigulv = Convert.ToDouble(rbtn.Content.ToString());
        }

        private void checkKangZhen(object sender, RoutedEventArgs e)
        {
            string content = (sender as RadioButton).Content.ToString();
            switch (content)
            {
                case "一级抗震":
                    kangzhen = "1";
                    break;
                case "二级抗震":
                    kangzhen = "2";
                    break;
                case "四级抗震":
                    kangzhen = "4";
                    break;
                // Any label not matched above maps to "3", the same as the field's default.
                default:
                    kangzhen = "3";
                    break;
            }
        }

        private void checkHNT(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = (sender as RadioButton);
            // The label is stored verbatim, e.g. "C35" gives "C35".
            hunningtu = rbtn.Content.ToString();
        }

        /// <summary>
        /// 判断是否为数字
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsUnsign(string value)
        {
            // The anchors make every character a digit. The empty string also matches, which is
            // why the caller rejects blank input first.
            return Regex.IsMatch(value, @"^\d*$");
        }
    }
}
