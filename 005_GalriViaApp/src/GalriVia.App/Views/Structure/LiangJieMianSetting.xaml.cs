/*
 * Modal WPF dialog that saves the trimmed text box entry in qsjm on confirm and reports confirm or
 * cancel through DialogResult.
 */
using System.Windows;

namespace GalriVia.App.Views.Structure;

/// <summary>LiangJieMianSetting.xaml 的交互逻辑</summary>
public partial class LiangJieMianSetting : Window
{
    /// <summary>
    /// Stays empty unless the confirm handler runs, and input of only whitespace also leaves it
    /// empty.
    /// </summary>
    public string qsjm = "";

    public LiangJieMianSetting()
    {
        InitializeComponent();
    }

    private void sureInput(object sender, RoutedEventArgs e)
    {
        qsjm = defaultJM.Text.Trim();
        // Setting DialogResult is only allowed when the window was opened with ShowDialog.
        DialogResult = true;
        Close();
    }

    private void cancelInput(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }
}
