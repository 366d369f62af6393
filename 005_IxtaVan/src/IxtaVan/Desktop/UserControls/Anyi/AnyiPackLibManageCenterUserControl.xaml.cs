/*
 * The animation pack manager dialog opened by PackLibraryActions: it edits the library's drag
 * copy (PackLibViewModel.DragInfo); the caller applies the edits after the dialog closes.
 */
using System.Windows;
using System.Windows.Controls;
using IxtaVan.Core.Attributes;
using IxtaVan.Desktop.Service;

namespace IxtaVan.Desktop.UserControls.Anyi
{
    [DialogID("AnyiPackLibManageCenterUserControl")]
    [DialogTitle("动画包管理")]
    public partial class AnyiPackLibManageCenterUserControl : UserControl
    {
        public AnyiPackLibManageCenterUserControl()
        {
            InitializeComponent();
            DataContext = AnImDomain.Instance.EffectManager.PackLibViewModel.DragInfo;
        }

        private void OnCloseClick(object sender, RoutedEventArgs e) => WindowService.CloseDialog(this, true);
    }
}
