/*
 * A WPF dialog that builds a slab default setting from three text boxes, checks that the thickness
 * is digits only, and stores it as indented JSON in the public setting field. OK closes the dialog
 * with DialogResult true, and Cancel closes it with false. Radio-button handlers update hntbh and
 * isAdd as the user clicks, so the caller reads all three fields after the dialog returns.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Newtonsoft.Json;
namespace GalriVia.App.Views.Structure
{
    /// <summary>
    /// BanPeiJinSetting.xaml 的交互逻辑
    /// </summary>
    public partial class BanPeiJinSetting : Window
    {

        /// <summary>
        /// JSON text written by sureInput. It stays empty when the dialog is cancelled.
        /// </summary>
        public string setting = "";
        public bool isAdd = false;
        public string hntbh = "C30";

        public BanPeiJinSetting()
        {
            InitializeComponent();
        }
        private void sureInput(object sender, RoutedEventArgs e)
        {
            BanDefaultSet defaultSet = new BanDefaultSet();
            if (!String.IsNullOrWhiteSpace(this.defaultThick.Text))
            {
                // The check runs on the untrimmed text, so " 120" has a space that fails the
                // digits-only pattern and is rejected.
                if (!IsUnsign(this.defaultThick.Text))
                {
                    MessageBox.Show("默认板厚参数必须为数字", "错误提示");
                    return;
                }
                // Digit-only text that is too large for an int, such as "99999999999", makes
                // Convert.ToInt32 throw OverflowException.
                defaultSet.thick = Convert.ToInt32(this.defaultThick.Text.Trim());
            }
            if (!String.IsNullOrWhiteSpace(this.defaultTop.Text))
            {
                defaultSet.top = this.defaultTop.Text.Trim();
            }
            if (!String.IsNullOrWhiteSpace(this.defaultBottom.Text))
            {
                defaultSet.bottom = this.defaultBottom.Text.Trim();
            }
            JsonSerializerSettings jsonSetting = new JsonSerializerSettings();
            // Only null values are dropped. initData sets top and bottom to "", so untouched
            // fields are written as "" and not omitted.
            jsonSetting.NullValueHandling = NullValueHandling.Ignore;
            setting = JsonConvert.SerializeObject(defaultSet, Formatting.Indented, jsonSetting);
            this.DialogResult = true;
            this.Close();
        }
        private void cancelInput(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void hntbh_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdbt = sender as RadioButton;
            hntbh = rdbt.Content.ToString();
        }

        private void buzhi_Checked(object sender, RoutedEventArgs e)
        {
            // Content other than this exact label sets isAdd to true.
            if ((sender as RadioButton).Content.ToString() == "原位配筋")
            {
                isAdd = false;
            }
            else
            {
                isAdd = true;
            }

        }

        public static bool IsUnsign(string value)
        {
            // The pattern also matches "". In .NET, \d matches any Unicode decimal digit, and
            // non-ASCII digits then make Convert.ToInt32 throw FormatException.
            return Regex.IsMatch(value, @"^\d*$");
        }
    }
    public class BanDefaultSet
    {
        public int thick { get; set; }
        public string top { get; set; }
        public string bottom { get; set; }
        /// <summary>
        /// Json.NET serializes public fields, so this list is written as "condition", and as []
        /// when nothing was added.
        /// </summary>
        public List<BanConditionSet> condition = new List<BanConditionSet>();

        public BanDefaultSet()
        {
            initData();
        }

        public void initData()
        {
            this.thick = 0;
            this.top = "";
            this.bottom = "";
        }

        /// <summary>
        /// Each call appends a new entry, and entries with the same thickness are not merged.
        /// </summary>
        public void addCondition(int iThick, string tPeijin, string tAttach, string dpeijin, string dattach)
        {
            BanConditionSet conditionSet = new BanConditionSet();
            conditionSet.thick = iThick;
            conditionSet.tpeijin = tPeijin;
            conditionSet.tattach = tAttach;
            conditionSet.dpeijin = dpeijin;
            conditionSet.dattach = dattach;
            this.condition.Add(conditionSet);
        }
    }
    public class BanConditionSet
    {
        public int thick { get; set; }
        public string tpeijin { get; set; }
        public string tattach { get; set; }
        public string dpeijin { get; set; }
        public string dattach { get; set; }
    }
}
