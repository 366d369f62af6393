/*
 * A full-screen, transparent, borderless window that takes its content through ItemsSource.
 * Setting PrepareClose to true, for example through a binding, ends the window with DialogResult
 * true. Escape, Enter and right-click close it without setting a result.
 */
using System.Collections;
using System.Windows;
using System.Windows.Input;

namespace IxtaVan.Desktop.Windows;

/// <summary>
/// 支持多个文档的一种独立画布。
/// </summary>
public class SecondCanvasWindow : Window
{
    public static readonly DependencyProperty
        ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable),
                typeof(SecondCanvasWindow), new(null));

    /// <summary>
    /// Only a change to true acts, so resetting to false does nothing.
    /// </summary>
    public static readonly DependencyProperty PrepareCloseProperty =
        DependencyProperty.Register(nameof(PrepareClose), typeof(bool), typeof(SecondCanvasWindow),
            new(false, (o, e) =>
            {
                if (o is SecondCanvasWindow window)
                {
                    var pc = (bool)e.NewValue;
                    if (pc)
                    {
                        window.DialogResult = true;
                        window.Close();
                    }
                }
            }));

    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

    public bool PrepareClose { get => (bool)GetValue(PrepareCloseProperty); set => SetValue(PrepareCloseProperty, value); }

    public SecondCanvasWindow()
    {
        // Maximized gives full-screen coverage, since there is no explicit size.
        this.WindowState = WindowState.Maximized;
        this.AllowsTransparency = true;
        this.WindowStyle = WindowStyle.None;
        // Turning Topmost on and then off raises the window above the others once without keeping
        // it pinned there.
        this.Topmost = true;
        this.Topmost = false;
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        // Return closes the window as well as Escape, and both keys use the plain Close path.
        if (e.Key == Key.Escape||e.Key == Key.Return)
        {
            Close();

        }
    }

    protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
    {
        Close();
    }
}
