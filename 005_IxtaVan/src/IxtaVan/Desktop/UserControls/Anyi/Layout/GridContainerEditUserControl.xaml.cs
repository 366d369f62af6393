/*
 * Code-behind for the layout container editor. It only loads its XAML, so the editing is done in
 * the markup and its bindings.
 */
using IxtaVan.Desktop.ViewModels.Anyi;
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Desktop.UserControls.Anyi.Layout
{
    /// <summary>
    /// GridContainerEditUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class GridContainerEditUserControl : UserControl
    {
        public GridContainerEditUserControl()
        {
            InitializeComponent();
        }
    }
}
