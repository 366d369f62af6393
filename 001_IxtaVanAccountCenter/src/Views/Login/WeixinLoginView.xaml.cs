/*
 * Code-behind for the WeChat login view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace IxtaVan.AccountCenter.Views.Login;

public partial class WeixinLoginView : UserControl
{
    public WeixinLoginView()
    {
        InitializeComponent();
    }
}
