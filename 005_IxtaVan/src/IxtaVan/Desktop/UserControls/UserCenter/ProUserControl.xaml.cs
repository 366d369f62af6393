/*
 * Code-behind for the user centre's pro page. The constructor only loads its XAML, which holds an
 * empty grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Desktop.UserControls.UserCenter
{
    /// <summary>
    /// ProUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ProUserControl : UserControl
    {
        public ProUserControl()
        {
            InitializeComponent();
        }
    }
}
