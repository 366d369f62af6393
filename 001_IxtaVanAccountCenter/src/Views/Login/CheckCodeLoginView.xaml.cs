/*
 * Code-behind for the verification-code login view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login;

public partial class CheckCodeLoginView : UserControl
{
    public CheckCodeLoginView()
    {
        InitializeComponent();
    }
}
