/*
 * Code-behind for a page shown after a password reset; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login.ForgotPassword;

public partial class AfterResetPasswordView : UserControl
{
    public AfterResetPasswordView()
    {
        InitializeComponent();
    }
}
