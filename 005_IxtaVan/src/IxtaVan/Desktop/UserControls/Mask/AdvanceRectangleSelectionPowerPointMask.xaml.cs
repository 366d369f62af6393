/*
 * Code-behind for the rectangle-selection mask, which adds an IsContinualMode dependency property
 * that defaults to false. Setting the property to true makes the PART_Toast grid visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SharpVectors.Converters;

namespace IxtaVan.Desktop.UserControls.Mask;
/// <summary>
/// AdvanceRectangleSelectionPowerPointMask.xaml 的交互逻辑
/// </summary>
public partial class AdvanceRectangleSelectionPowerPointMask : UserControl
{
    public bool IsContinualMode
    {
        get => (bool)GetValue(IsContinualModeProperty);
        set => SetValue(IsContinualModeProperty, value);
    }
    public static readonly DependencyProperty IsContinualModeProperty =
        DependencyProperty.Register("IsContinualMode", typeof(bool), typeof(AdvanceRectangleSelectionPowerPointMask), new PropertyMetadata(false));

    public AdvanceRectangleSelectionPowerPointMask()
    {
        InitializeComponent();
    }


    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        // The override sees every property change and acts only on IsContinualMode.
        if (e.Property == IsContinualModeProperty)
        {
            // A false value changes nothing here, so the toast keeps whatever visibility it
            // already had.
            if((bool)e.NewValue)
            {
                this.PART_Toast.Visibility = Visibility.Visible;
            }
        }
        // Calling the base method after the check keeps the normal change handling for every
        // property.
        base.OnPropertyChanged(e);
    }
}
