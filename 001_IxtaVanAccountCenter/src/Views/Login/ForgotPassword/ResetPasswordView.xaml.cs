/*
 * Code-behind for the reset-password page; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login.ForgotPassword;

public partial class ResetPasswordView : UserControl
{
    public ResetPasswordView()
    {
        InitializeComponent();
    }
}
