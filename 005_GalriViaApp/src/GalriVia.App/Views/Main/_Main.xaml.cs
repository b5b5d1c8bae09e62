/*
 * WPF page that loads its XAML controls and holds a MainWindow reference assigned from outside.
 */
using System.Windows;
using System.Windows.Controls;
namespace GalriVia.App.Views.Main
{
    /// <summary>
    /// _Main.xaml 的交互逻辑
    /// </summary>
    public partial class Main_Function : Page
    {
        private MainWindow _parentWin;
        /// <summary>
        /// Null until a caller assigns it; the constructor never sets it.
        /// </summary>
        public MainWindow ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }
        public Main_Function()
        {
            InitializeComponent();
        }
    }
}
