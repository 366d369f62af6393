/*
 * A component's detail page; its DataContext is the ComponentViewModel handed on by the market shell.
 */
using System.Windows.Controls;

namespace IxtaVan.ComponentMarket.Views
{
    public partial class ComponentDetailView : UserControl
    {
        public ComponentDetailView()
        {
            InitializeComponent();
        }
    }
}
