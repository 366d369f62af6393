/*
 * Page shown after a password reset. Its button click closes the whole window that hosts it, not
 * just this page.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login.ForgotPassword;

public partial class AfterResetPasswordView2 : UserControl
{
    public AfterResetPasswordView2()
    {
        InitializeComponent();
    }

    private void ExButton_OnClick(object sender, RoutedEventArgs e)
    {
        Window.GetWindow(this).Close();
    }
}
