/*
 * Code-behind for the login shell view; the constructor loads the layout defined in its XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login;

public partial class ShellView : UserControl
{
    public ShellView()
    {
        InitializeComponent();
    }

    private void OnGiteePrivacyPolicyNavigate(object sender, RoutedEventArgs e)
    {
    }
}
