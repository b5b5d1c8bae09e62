/*
 * Shows a dialog for choosing a building category and a building grade with radio buttons,
 * starting from the choice remembered in Fabric. When the window loads, it checks the buttons that
 * match the remembered values and copies those values into jzlb and jzlx. The Checked handlers
 * then update the two fields as the user clicks. OK writes the fields back to Fabric when
 * "remember" is ticked, and otherwise writes the defaults back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalriVia.Common;
using Newtonsoft.Json.Linq;

namespace GalriVia.App.Views.Architecture
{
    public partial class ArchitectureParam : Window
    {
        /// <summary>
        /// Initial selections; they equal the literals btn_ok_Click stores when remembering is
        /// turned off.
        /// </summary>
        public string jzlb = "住宅建筑";
        public string jzlx = "二类高层";

        public ArchitectureParam()
        {
            InitializeComponent();

            this.Loaded += StructureParam_Loaded;
        }

        #region 事件

        private void StructureParam_Loaded(object sender, RoutedEventArgs e)
        {
            // A remembered value that matches no case, including an empty one, falls to the
            // residential button.
            switch (Fabric.Remember_JZLB.ToUpper())
            {
                case "办公建筑":
                    BuildingType_Office.IsChecked = true;
                    break;
                case "商业建筑":
                    BuildingType_Business.IsChecked = true;
                    break;
                default:
                    BuildingType_Live.IsChecked = true;
                    break;
            }

            switch (Fabric.Remember_JZLX.ToUpper())
            {
                case "一类高层":
                    BuildingGrade_1.IsChecked = true;
                    break;
                case "多层":
                    BuildingGrade_N.IsChecked = true;
                    break;
                default:
                    BuildingGrade_2.IsChecked = true;
                    break;
            }

            remember.IsChecked = Fabric.IsRememberedArchitecture;
            // The fields are taken straight from Fabric, so an unmatched remembered value stays in
            // jzlb/jzlx even though the default button shows as checked.
            jzlb = Fabric.Remember_JZLB;
            jzlx = Fabric.Remember_JZLX;

        }
        private void btnClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (remember.IsChecked.Value)
            {
                Fabric.Remember_JZLB = jzlb;
                Fabric.Remember_JZLX = jzlx; 
            }
            else
            {
                // With remembering off, the stored values are reset so the next opening starts
                // from the default buttons.
                Fabric.Remember_JZLB = "住宅建筑";
                Fabric.Remember_JZLX = "二类高层";
            }

            Fabric.IsRememberedArchitecture = remember.IsChecked.Value;

            this.DialogResult = true;
            this.Close();
        }
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        private void jzlb_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton jzlb = sender as RadioButton;
            // The button's Content text becomes the selection, so Content must match the case
            // strings used in the Loaded switch.
            this.jzlb = jzlb.Content.ToString();
        } 
        private void jzlx_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton jzlx = sender as RadioButton;
            this.jzlx = jzlx.Content.ToString();
        }

        #endregion
    }
}
