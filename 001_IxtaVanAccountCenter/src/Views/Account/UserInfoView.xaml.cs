/*
 * Code-behind for the user information view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Account
{
    public partial class UserInfoView : UserControl
    {
        public UserInfoView()
        {
            InitializeComponent();
        }
    }
}
