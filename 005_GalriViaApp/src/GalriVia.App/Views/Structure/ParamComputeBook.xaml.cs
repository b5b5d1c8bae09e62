/*
 * Collects two integer review parameters and a grout text value in a dialog window. The confirm
 * handler validates both number boxes in stages. Only after every check passes are the public
 * fields set and the dialog closed with DialogResult true, so callers should read them after
 * ShowDialog returns true. Cancel closes with false and leaves the fields unchanged.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// 结构审核-计算书弹出框
    /// </summary>
    public partial class ParamComputeBook : Window
    {
        /// <summary>
        /// 墙上一次筋率审查参数 
        /// </summary>
        public int upNumber = 0;
        /// <summary>
        /// 墙下一次筋率审查参数 
        /// </summary>
        public int lowNumber = 0;

        /// <summary>
        /// 砌筑灌浆密实度
        /// </summary>
        public string qsgj = "";
        public ParamComputeBook()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This only prefills the text boxes; upNumber and lowNumber stay 0 until a confirm
        /// succeeds.
        /// </summary>
        public ParamComputeBook(int up,int low)
        {
            InitializeComponent();
            this.upNumberText.Text = up.ToString();
            this.lowNumberText.Text = low.ToString();
        }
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
            // IsUnsign accepts digit strings too large for int, such as "99999999999", which
            // TryParse rejects here.
            if (!int.TryParse(upNumberText.Text, out up) || !int.TryParse(lowNumberText.Text, out low))
            {
                MessageBox.Show("审查参数必须为数字，请重新设置后审查", "错误提示");
                return;
            }
            upNumber= up;
            lowNumber= low;
            if (upNumber < 0 || lowNumber < 0)
            {
                MessageBox.Show("审查参数不能小于 0，请重新设置后审查", "错误提示");
                return;
            }
            // The trimmed grout text may be empty; no check is applied to it.
            qsgj=defaultGJ.Text.Trim();
            DialogResult = true;
            this.Close();
        }

        private void cancelInput(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        #region 校验
        /// <summary>
        /// The pattern ^\d*$ also matches an empty string, so sureInput rejects blank input before
        /// calling this.
        /// </summary>
        public static bool IsUnsign(string value)
        {
            //判断是否为数字
            return Regex.IsMatch(value, @"^\d*$");
        }
        #endregion
    }
}
