/*
 * Modal dialog that collects two non-negative whole numbers and two free-text values. Confirming
 * validates the number boxes, then copies the parsed numbers and trimmed texts into the public
 * fields and sets DialogResult to true, while cancelling sets it to false. Callers read the fields
 * only after ShowDialog returns true.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// LiangPeiJinSetting.xaml 的交互逻辑
    /// </summary>
    public partial class LiangPeiJinSetting : Window
    {
        public int upNumber;
        public int lowNumber;
        public string qsgj="";
        public string qsjm = "";
        public LiangPeiJinSetting()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Pre-fills the number boxes only; upNumber and lowNumber stay unset until the user
        /// confirms.
        /// </summary>
        public LiangPeiJinSetting(int up, int low)
        {
            InitializeComponent();
            this.upNumberText.Text = up.ToString();
            this.lowNumberText.Text = low.ToString();
        }
        //确认输入数据
        private void sureInput(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(upNumberText.Text) || string.IsNullOrWhiteSpace(lowNumberText.Text))
            {
                MessageBox.Show("审查参数不能为空，请重新设置后审查", "错误提示");
                return;
            }
            if (!IsUnsign(upNumberText.Text) || !IsUnsign(lowNumberText.Text))
            {
                MessageBox.Show("审查参数必须为数字，请重新设置后审查", "错误提示");
                return;
            }
            int up, low;
            // Needed even after IsUnsign passes: a digit-only string such as 99999999999 overflows
            // int, so parsing fails here.
            if (!int.TryParse(upNumberText.Text, out up) || !int.TryParse(lowNumberText.Text, out low))
            {
                MessageBox.Show("审查参数必须为数字，请重新设置后审查", "错误提示");
                return;
            }
            upNumber = up;
            lowNumber = low;
            if (upNumber < 0 || lowNumber < 0)
            {
                MessageBox.Show("审查参数不能小于 0，请重新设置后审查", "错误提示");
                return;
            }
            // Trimmed, so whitespace-only input becomes an empty string.
            qsgj = defaultGJ.Text.Trim();
            qsjm = defaultJM.Text.Trim();
            DialogResult = true;
            Close();
        }
        //取消输入
        private void cancelInput(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        //检测数字
        public static bool IsUnsign(string value)
        {
            // Allows only digits, so a minus sign is rejected; the empty string also matches.
            return Regex.IsMatch(value, @"^\d*$");
        }
    }
}
