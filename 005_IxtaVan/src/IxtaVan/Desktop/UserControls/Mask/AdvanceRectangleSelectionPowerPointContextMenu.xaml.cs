/*
 * Code-behind for the mask's context menu. It only loads the XAML, whose ListBox named
 * PART_ItemsControl is declared as a public field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SharpVectors.Converters;

namespace IxtaVan.Desktop.UserControls.Mask;

/// <summary>
/// AdvanceRectangleSelectionPowerPointContextMenu.xaml 的交互逻辑
/// </summary>
public partial class AdvanceRectangleSelectionPowerPointContextMenu : UserControl
{
    public AdvanceRectangleSelectionPowerPointContextMenu()
    {
        InitializeComponent();
    }
}
