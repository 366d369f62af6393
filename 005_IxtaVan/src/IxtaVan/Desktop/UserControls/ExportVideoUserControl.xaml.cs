/*
 * Code-behind for a user control whose XAML is empty; it only calls InitializeComponent.
 */
using System.Windows.Controls;

namespace IxtaVan.Desktop.UserControls
{
    public partial class ExportVideoUserControl : UserControl
    {
        public ExportVideoUserControl()
        {
            InitializeComponent();

        }


    }
}
