/*
 * Membership page whose information button opens a fixed web address through the shell, so the
 * system's default browser shows it.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Account;

public partial class ProView : UserControl
{
    public ProView()
    {
        InitializeComponent();
    }

    private void OnProInfo(object sender, RoutedEventArgs e)
    {
        Process.Start(new ProcessStartInfo("https://docs.example/wiki/pro-member-info?from=from_copylink") { UseShellExecute = true });
    }
}
