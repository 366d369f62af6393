/*
 * Defines a Button whose dependency properties hold icon data for its control template: a vector
 * source with a fill brush, or a bitmap, chosen by IconType, plus a focus background and a
 * command. When the template is applied, the control looks for a named inner Button and forwards
 * that button's Click to IconClick. Callers can therefore react to the inner icon button apart
 * from the outer button's own Click.
 */
using IxtaVan.Theme.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxtaVan.Theme.UI;

public class EEffect : Button
{
    static EEffect()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(EEffect), new FrameworkPropertyMetadata(typeof(EEffect)));
    }

	/// <summary>
	/// Defaults to SVGMode, so a template that switches on IconType takes the vector branch unless
	/// this is set.
	/// </summary>
	public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(
		nameof(IconType), typeof(IconType), typeof(EEffect), 
		new PropertyMetadata(IconType.SVGMode));

	public IconType IconType
    {
        get => (IconType)GetValue(IconTypeProperty);
        set => SetValue(IconTypeProperty, value);
    }

	public static readonly DependencyProperty SVGSourceProperty = DependencyProperty.Register(
		nameof(SVGSource), typeof(Uri), typeof(EEffect), 
		new PropertyMetadata(null));

    public Uri SVGSource
    {
        get => (Uri)GetValue(SVGSourceProperty);
        set => SetValue(SVGSourceProperty, value);
    }

    public static readonly DependencyProperty SVGFillProperty = DependencyProperty.Register(
        nameof(SVGFill), typeof(Brush), typeof(EEffect),
        new PropertyMetadata(null));

    public Brush SVGFill
    {
        get => (Brush)GetValue(SVGFillProperty);
        set => SetValue(SVGFillProperty, value);
    }

    public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
        nameof(ImageSource), typeof(ImageSource), typeof(EEffect),
        new PropertyMetadata(null));

    public ImageSource ImageSource
    {
        get => (ImageSource)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    public static readonly DependencyProperty FocusBackgroundProperty = DependencyProperty.Register(
        nameof(FocusBackground), typeof(Brush), typeof(EEffect),
        new PropertyMetadata(null));

    public Brush FocusBackground
    {
        get => (Brush)GetValue(FocusBackgroundProperty);
        set => SetValue(FocusBackgroundProperty, value);
    }

    /// <summary>
    /// This command is only stored; nothing in this class executes it, so it runs only if the
    /// template binds it.
    /// </summary>
    public static readonly DependencyProperty IconCommandProperty = DependencyProperty.Register(
        nameof(IconCommand), typeof(System.Windows.Input.ICommand), typeof(EEffect),
        new PropertyMetadata(null));

    public System.Windows.Input.ICommand IconCommand
    {
        get => (System.Windows.Input.ICommand)GetValue(IconCommandProperty);
        set => SetValue(IconCommandProperty, value);
    }

    /// <summary>
    /// Raised with the inner template button as sender, not this control.
    /// </summary>
    public event EventHandler<RoutedEventArgs>? IconClick;

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // If the template has no PART_IconButton, or that part is not a Button, no handler is
        // attached and IconClick never fires. Each template application attaches a new handler to
        // the button that the new template yields.
        if (GetTemplateChild("PART_IconButton") is Button targetButton)
        {
            targetButton.Click += (s, e) =>
            {
                // The null-conditional call makes a click with no subscribers a no-op.
                IconClick?.Invoke(s, e);
            };
        }
    }
}
