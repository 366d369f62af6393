/*
 * Attached properties that let any DependencyObject carry the same icon data EIcon holds: an SVG
 * Uri, a fill brush, a bitmap source and an IconType. A shared style can then read that data from
 * stock controls without a subclass. Each Get/Set pair only reads or writes the attached value on
 * the element passed in.
 */
using IxtaVan.Theme.Models;
using System;
using System.Windows;
using System.Windows.Media;

namespace IxtaVan.Theme.UI;
public class EIconHelper
{
	/// <summary>
	/// XAML resolves the attached syntax through the static GetSVGSource and SetSVGSource methods,
	/// so the registered name must match their suffix.
	/// </summary>
	public static readonly DependencyProperty SVGSourceProperty = DependencyProperty.RegisterAttached(
        "SVGSource", typeof(Uri), typeof(EIconHelper),
        new PropertyMetadata(null));

    /// <summary>
    /// A null element throws a NullReferenceException here, before WPF sees the call.
    /// </summary>
    public static Uri GetSVGSource(DependencyObject obj) => (Uri)obj.GetValue(SVGSourceProperty);

    public static void SetSVGSource(DependencyObject obj, Uri value) => obj.SetValue(SVGSourceProperty, value);

    public static readonly DependencyProperty SVGFillProperty = DependencyProperty.RegisterAttached(
        "SVGFill", typeof(Brush), typeof(EIconHelper),
        new PropertyMetadata(null));

    public static Brush GetSVGFill(DependencyObject obj) => (Brush)obj.GetValue(SVGFillProperty);

    public static void SetSVGFill(DependencyObject obj, Brush value) => obj.SetValue(SVGFillProperty, value);

    public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.RegisterAttached(
        "ImageSource", typeof(ImageSource), typeof(EIconHelper),
        new PropertyMetadata(null));

    public static ImageSource GetImageSource(DependencyObject obj) => (ImageSource)obj.GetValue(ImageSourceProperty);

    public static void SetImageSource(DependencyObject obj, ImageSource value) => obj.SetValue(ImageSourceProperty, value);

    /// <summary>
    /// SVGMode is the value for every element that never sets IconType.
    /// </summary>
    public static readonly DependencyProperty IconTypeProperty = DependencyProperty.RegisterAttached(
        "IconType", typeof(IconType), typeof(EIconHelper),
        new PropertyMetadata(IconType.SVGMode));

    public static IconType GetIconType(DependencyObject obj) => (IconType)obj.GetValue(IconTypeProperty);

    public static void SetIconType(DependencyObject obj, IconType value) => obj.SetValue(IconTypeProperty, value);
}
