/*
 * Code-behind for the customer-service page, one of the user centre's pages. The constructor only
 * loads its empty-grid XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Desktop.UserControls.UserCenter
{
    /// <summary>
    /// ClientServiceUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ClientServiceUserControl : UserControl
    {
        public ClientServiceUserControl()
        {
            InitializeComponent();
        }
    }
}
