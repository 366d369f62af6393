/*
 * A plain window that is its own data context and closes on any left click inside it.
 */
using System.Windows;
using System.Windows.Input;

namespace IxtaVan.Desktop.Windows.OneScreen;

/// <summary>
/// TargetWindow.xaml 的交互逻辑
/// </summary>
public partial class TargetWindow : Window
{
    public TargetWindow()
    {
        InitializeComponent();
        
        this.DataContext = this;
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        this.Close();
    }
}
