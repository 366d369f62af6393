/*
 * Code-behind for a forgotten-password page; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login.ForgotPassword;

public partial class ForgotPasswordView : UserControl
{
    public ForgotPasswordView()
    {
        InitializeComponent();
    }
}
