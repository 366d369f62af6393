/*
 * Holds two lookless pieces for button styling. ExButtonHelper's attached properties let any
 * element carry an SVG Uri and an inner margin for a style's template to read. ExButton is a
 * Button with a CornerRadius property for its template's border. Neither piece adds any behaviour.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Theme.UI;

public static class ExButtonHelper
{
    public static readonly DependencyProperty SVGSourceProperty = DependencyProperty.RegisterAttached(
        "SVGSource", typeof(Uri), typeof(ExButtonHelper),
        new PropertyMetadata(null));

    public static Uri GetSVGSource(DependencyObject obj) => (Uri)obj.GetValue(SVGSourceProperty);

    public static void SetSVGSource(DependencyObject obj, Uri value) => obj.SetValue(SVGSourceProperty, value);

    /// <summary>
    /// Defaults to a uniform zero Thickness, so a template that binds this adds no inset unless it
    /// is set.
    /// </summary>
    public static readonly DependencyProperty InnerMarginProperty = DependencyProperty.RegisterAttached(
    "InnerMargin", typeof(Thickness), typeof(ExButtonHelper),
    new PropertyMetadata(new Thickness(0)));

    public static Thickness GetInnerMargin(DependencyObject obj) => (Thickness)obj.GetValue(InnerMarginProperty);
    public static void SetInnerMargin(DependencyObject obj, Thickness value) => obj.SetValue(InnerMarginProperty, value);
}

public class ExButton : Button
{
    /// <summary>
    /// CornerRadius(5) rounds all four corners by 5.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius), typeof(CornerRadius), typeof(ExButton),
        new PropertyMetadata(new CornerRadius(5)));

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }
}
