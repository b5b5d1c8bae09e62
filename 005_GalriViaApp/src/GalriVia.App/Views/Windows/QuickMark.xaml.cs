/*
 * Code-behind for a WPF window that closes from a button and sets a text block's font size each
 * time the window is activated.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using GalriVia.Common;
using System.ComponentModel;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// QuickMark.xaml 的交互逻辑
    /// </summary>
    public partial class QuickMark : Window
    {
        public QuickMark()
        {
            InitializeComponent();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Runs on every activation, so the size returns to 12 whenever the window regains
            // focus.
            textBlock1.FontSize = 12;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            
        }
    }
}
