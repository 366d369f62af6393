/*
 * Code-behind for the account home view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Account;

public partial class HomeView : UserControl
{
    public HomeView()
    {
        InitializeComponent();
    }
}
