/*
 * Code-behind for the user centre's home page. The constructor only loads its XAML, which holds an
 * empty grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Desktop.UserControls.UserCenter
{
    /// <summary>
    /// HomeUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class HomeUserControl : UserControl
    {
        public HomeUserControl()
        {
            InitializeComponent();
        }
    }
}
