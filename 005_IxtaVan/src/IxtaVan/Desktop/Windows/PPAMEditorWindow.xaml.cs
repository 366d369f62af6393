/*
 * Editor window for PPAM, with its layout and behavior defined in XAML.
 */
using System.Windows;

namespace IxtaVan.Desktop.Windows;

/// <summary>
/// 用于管理PPAM的编辑器窗口
/// </summary>
public partial class PPAMEditorWindow : Window
{
    public PPAMEditorWindow()
    {
        InitializeComponent();
    }
}
