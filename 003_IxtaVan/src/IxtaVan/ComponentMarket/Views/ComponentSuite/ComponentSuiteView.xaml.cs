/*
 * Code-behind for the component suite view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IxtaVan.ComponentMarket.Views.ComponentSuite
{
    public partial class ComponentSuiteView : UserControl
    {
        public ComponentSuiteView()
        {
            InitializeComponent();
        }
    }
}
