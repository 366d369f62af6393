/*
 * Extends CToggleButton with one untyped PopupContent value for a template to place in its popup;
 * the class adds no behaviour of its own.
 */
using System.Windows;

namespace IxtaVan.Theme.UI;
public class EPopupBox : CToggleButton
{
	public static readonly DependencyProperty PopupContentProperty = DependencyProperty.Register(
		nameof(PopupContent), typeof(object), typeof(EPopupBox),
		new PropertyMetadata(null));

	public object? PopupContent
	{
		get => GetValue(PopupContentProperty);
		set => SetValue(PopupContentProperty, value);
	}
}
