/*
 * A lookless Control that only stores an icon description for its style's template to render. It
 * holds a vector source Uri with a fill brush, a bitmap ImageSource, and an IconType that picks
 * between them. It has no logic of its own.
 */
using IxtaVan.Theme.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxtaVan.Theme.UI;

public class EIcon : Control
{
	public static readonly DependencyProperty SVGSourceProperty = DependencyProperty.Register(
		nameof(SVGSource), typeof(Uri), typeof(EIcon),
		new PropertyMetadata(null));

	public Uri SVGSource
    {
        get => (Uri)GetValue(SVGSourceProperty);
        set => SetValue(SVGSourceProperty, value);
    }

	public static readonly DependencyProperty SVGFillProperty = DependencyProperty.Register(
		nameof(SVGFill), typeof(Brush), typeof(EIcon),
		new PropertyMetadata(null));

	public Brush SVGFill
    {
        get => (Brush)GetValue(SVGFillProperty);
        set => SetValue(SVGFillProperty, value);
    }

	public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
		nameof(ImageSource), typeof(ImageSource), typeof(EIcon),
		new PropertyMetadata(null));

	public ImageSource ImageSource
    {
        get => (ImageSource)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    /// <summary>
    /// Defaults to SVGMode; a template keyed on IconType will use the vector source until this is
    /// changed, even when ImageSource is set.
    /// </summary>
    public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(
        nameof(IconType), typeof(IconType), typeof(EIcon),
        new PropertyMetadata(IconType.SVGMode));

    public IconType IconType
    {
        get => (IconType)GetValue(IconTypeProperty);
        set => SetValue(IconTypeProperty, value);
    }
}
