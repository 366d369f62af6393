/*
 * Code-behind for a login-help view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login;

public partial class LoginProblemHomeView : UserControl
{
    public LoginProblemHomeView()
    {
        InitializeComponent();
    }
}
