/*
 * Window for the current cursor, with its content defined entirely in XAML.
 */
using System.Windows;

namespace IxtaVan.Desktop.Windows.OneScreen;

/// <summary>
/// 当前鼠标用的窗口
/// </summary>
public partial class CurrentCursorWindow : Window
{
    public CurrentCursorWindow()
    {
        InitializeComponent();
    }
}
