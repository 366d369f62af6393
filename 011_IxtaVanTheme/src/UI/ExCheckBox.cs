/*
 * A CheckBox that adds four brushes for its template to swap on IsChecked: a background and a
 * border brush for the unchecked state, and another pair for the checked state. All four default
 * to null. A template that uses one of them without it being set draws no fill or border for that
 * state. No brush exists for the indeterminate state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxtaVan.Theme.UI;

public class ExCheckBox : CheckBox
{
	/// <summary>
	/// Typed as SolidColorBrush, so assigning a gradient or image brush makes SetValue throw an
	/// ArgumentException.
	/// </summary>
	public static readonly DependencyProperty CheckedFalseBackgroundProperty = DependencyProperty.Register(
        nameof(CheckedFalseBackground), typeof(SolidColorBrush), typeof(ExCheckBox),
        new PropertyMetadata(null));

    public SolidColorBrush CheckedFalseBackground
    {
        get => (SolidColorBrush)GetValue(CheckedFalseBackgroundProperty);
        set => SetValue(CheckedFalseBackgroundProperty, value);
    }

    public static readonly DependencyProperty CheckedFalseBorderBrushProperty = DependencyProperty.Register(
        nameof(CheckedFalseBorderBrush), typeof(SolidColorBrush), typeof(ExCheckBox),
        new PropertyMetadata(null));

    public SolidColorBrush CheckedFalseBorderBrush
    {
        get => (SolidColorBrush)GetValue(CheckedFalseBorderBrushProperty);
        set => SetValue(CheckedFalseBorderBrushProperty, value);
    }

    /// <summary>
    /// The checked pair mirrors the unchecked pair; a template can set Background to one brush or
    /// the other with a trigger on IsChecked.
    /// </summary>
    public static readonly DependencyProperty CheckedTrueBackgroundProperty = DependencyProperty.Register(
        nameof(CheckedTrueBackground), typeof(SolidColorBrush), typeof(ExCheckBox),
        new PropertyMetadata(null));

    public SolidColorBrush CheckedTrueBackground
    {
        get => (SolidColorBrush)GetValue(CheckedTrueBackgroundProperty);
        set => SetValue(CheckedTrueBackgroundProperty, value);
    }

    public static readonly DependencyProperty CheckedTrueBorderBrushProperty = DependencyProperty.Register(
        nameof(CheckedTrueBorderBrush), typeof(SolidColorBrush), typeof(ExCheckBox),
        new PropertyMetadata(null));

    public SolidColorBrush CheckedTrueBorderBrush
    {
        get => (SolidColorBrush)GetValue(CheckedTrueBorderBrushProperty);
        set => SetValue(CheckedTrueBorderBrushProperty, value);
    }
}
