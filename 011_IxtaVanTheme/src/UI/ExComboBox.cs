/*
 * A ComboBox with a single CornerRadius property for its template's border, defaulting to 5 on
 * every corner.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Theme.UI;
public class ExComboBox : ComboBox
{
	public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius), typeof(CornerRadius), typeof(ExComboBox),
        new PropertyMetadata(new CornerRadius(5)));

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }
}
