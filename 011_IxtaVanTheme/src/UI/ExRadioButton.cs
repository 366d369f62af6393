/*
 * A RadioButton that adds three brushes for its template: the fill when checked, the inner dot and
 * the border when checked. All three default to null, so a template that uses an unset brush draws
 * nothing in its place.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxtaVan.Theme.UI;
public class ExRadioButton : RadioButton
{
	/// <summary>
	/// Accepts any Brush, including gradients.
	/// </summary>
	public static readonly DependencyProperty CheckedBackgroundProperty = DependencyProperty.Register(
		nameof(CheckedBackground), typeof(Brush), typeof(ExRadioButton),
		new PropertyMetadata(null));

	public Brush CheckedBackground
	{
		get => (Brush)GetValue(CheckedBackgroundProperty);
		set => SetValue(CheckedBackgroundProperty, value);
	}

	/// <summary>
	/// This one and CheckedBorderBrush accept only SolidColorBrush; SetValue throws an
	/// ArgumentException for any other brush type.
	/// </summary>
	public static readonly DependencyProperty PointBackgroundProperty = DependencyProperty.Register(
		nameof(PointBackground), typeof(SolidColorBrush), typeof(ExRadioButton),
		new PropertyMetadata(null));

	public SolidColorBrush PointBackground
	{
		get => (SolidColorBrush)GetValue(PointBackgroundProperty);
		set => SetValue(PointBackgroundProperty, value);
	}

	public static readonly DependencyProperty CheckedBorderBrushProperty = DependencyProperty.Register(
		nameof(CheckedBorderBrush), typeof(SolidColorBrush), typeof(ExRadioButton),
			new PropertyMetadata(null));

	public SolidColorBrush CheckedBorderBrush
	{
		get => (SolidColorBrush)GetValue(CheckedBorderBrushProperty);
		set => SetValue(CheckedBorderBrushProperty, value);
	}
}
