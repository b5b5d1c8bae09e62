/*
 * Code-behind for a draggable WPF window that fills the recipient and mailbox text boxes from a
 * contact list selection, where each entry's text has the form name(mailbox).
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace GalriVia.App.Views.Windows
{
    /// <summary>
    /// SendResultView.xaml 的交互逻辑
    /// </summary>
    public partial class SendResultView : Window
    {
        public SendResultView()
        {
            InitializeComponent();
        }

        private void Grid_Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btn_Send_Click(object sender, RoutedEventArgs e)
        {
          
        }

        private void ListBox_Contracts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deselection alone raises this event with no added items, so there is nothing to
            // parse.
            if (e.AddedItems.Count == 0)
                return;

            var str = e.AddedItems[0].ToString();

            if (string.IsNullOrWhiteSpace(str))
                return;


            // For example, "A(b)" splits into "A" and "b)". Parts after a second '(' are ignored.
            var words = str.Split('(');

            // Text without any '(' gives one part, so the boxes are left unchanged.
            if (words.Count() < 2)
                return;

            textBox_recipients.Text = words[0];
            // Dropping the last character strips the closing parenthesis, turning "b)" into "b".
            textBox_mailBox.Text = words[1].Substring(0, words[1].Length - 1); ;
        }
    }
}
