/*
 * Holds a canvas rectangle and a cursor position as dependency properties on the window. The
 * constructor sets the DataContext to the window itself, so the XAML binds straight to these
 * values. Assigning them from code then moves the bound elements. Until they are set, the canvas
 * sits at 0,0 with a size of 100 by 100 and the cursor sits at 0,0.
 */
using System.Windows;

namespace IxtaVan.Desktop.Windows.OneScreen;

/// <summary>
/// 遮罩窗口
/// </summary>
public partial class MaskCanvasWindow : Window
{
    /// <summary>
    /// Each property is registered with a double default, which must stay a double literal such as
    /// 0.0, because an int default does not match the double property type.
    /// </summary>
    public static readonly DependencyProperty CanvasLeftProperty =
        DependencyProperty.Register(nameof(CanvasLeft), typeof(double), typeof(MaskCanvasWindow), new(0.0));
    public static readonly DependencyProperty CanvasTopProperty =
        DependencyProperty.Register(nameof(CanvasTop), typeof(double), typeof(MaskCanvasWindow), new(0.0));
    public static readonly DependencyProperty CanvasWidthProperty =
        DependencyProperty.Register(nameof(CanvasWidth), typeof(double), typeof(MaskCanvasWindow), new(100.0));
    public static readonly DependencyProperty CanvasHeightProperty =
        DependencyProperty.Register(nameof(CanvasHeight), typeof(double), typeof(MaskCanvasWindow), new(100.0));
    public static readonly DependencyProperty CursorLeftProperty =
        DependencyProperty.Register(nameof(CursorLeft), typeof(double), typeof(MaskCanvasWindow), new(0.0));
    public static readonly DependencyProperty CursorTopProperty =
        DependencyProperty.Register(nameof(CursorTop), typeof(double), typeof(MaskCanvasWindow), new(0.0));

    public double CanvasLeft { get => (double)GetValue(CanvasLeftProperty); set => SetValue(CanvasLeftProperty, value); }
    public double CanvasTop { get => (double)GetValue(CanvasTopProperty); set => SetValue(CanvasTopProperty, value); }
    public double CanvasWidth { get => (double)GetValue(CanvasWidthProperty); set => SetValue(CanvasWidthProperty, value); }
    public double CanvasHeight { get => (double)GetValue(CanvasHeightProperty); set => SetValue(CanvasHeightProperty, value); }
    public double CursorLeft { get => (double)GetValue(CursorLeftProperty); set => SetValue(CursorLeftProperty, value); }
    public double CursorTop { get => (double)GetValue(CursorTopProperty); set => SetValue(CursorTopProperty, value); }

    public MaskCanvasWindow()
    {
        InitializeComponent();
        // This is set after InitializeComponent so that bindings written without a source resolve
        // against this window's properties.
        this.DataContext = this;
    }
}
