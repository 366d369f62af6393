/*
 * Code-behind for the registration view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login;

public partial class RegisterView : UserControl
{
    public RegisterView()
    {
        InitializeComponent();
    }
}
