/*
 * Code-behind for the password login view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login;

public partial class PasswordLoginView : UserControl
{
    public PasswordLoginView()
    {
        InitializeComponent();
    }
}
