/*
 * Code-behind for the password page, whose XAML holds only an empty grid. The constructor just
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Desktop.UserControls.UserCenter.Modify
{
    /// <summary>
    /// ModifyPasswordUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyPasswordUserControl : UserControl
    {
        public ModifyPasswordUserControl()
        {
            InitializeComponent();
        }
    }
}
