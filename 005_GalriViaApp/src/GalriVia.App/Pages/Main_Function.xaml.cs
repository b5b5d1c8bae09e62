/*
 * Code-behind for a page that only loads its XAML and keeps a settable reference to the owning
 * MainWindow.
 */
using System.Windows;
using System.Windows.Controls;
using GalriVia.Common;

namespace GalriVia.App.Pages
{
    /// <summary>
    /// Main_Function.xaml 的交互逻辑
    /// </summary>
    public partial class Main_Function : Page
    {
        public MainWindow ParentWindow { get => _parentWin; set => _parentWin = value; }
        private MainWindow _parentWin;

        public Main_Function()
        {
            InitializeComponent();
        }
    }
}
