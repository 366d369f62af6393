/*
 * Holds a titled group's display data as dependency properties for its template: items with an
 * item template, a default-group flag with a command to set it, a path string and the visibility
 * of its effects. The only logic is in OnPropertyChanged. It traces each new ItemTemplate value
 * through Logger, then hands every change to the base class.
 */
using IxtaVan.Core;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxtaVan.Theme.UI;

public class EGroup : ContentControl
{
    /// <summary>
    /// Defaults to an empty string rather than null, so text bound to an unset title shows nothing.
    /// </summary>
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        nameof(Title), typeof(string), typeof(EGroup), 
        new PropertyMetadata(string.Empty));

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// This is a plain IEnumerable with no change tracking here; whether added or removed items
    /// appear depends on the items control in the template.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
        nameof(ItemsSource), typeof(IEnumerable), typeof(EGroup), 
        new PropertyMetadata(null));

    public IEnumerable ItemsSource
    {
        get => (IEnumerable)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(
        nameof(ItemTemplate), typeof(DataTemplate), typeof(EGroup), 
        new PropertyMetadata(null));

    public DataTemplate ItemTemplate
    {
        get => (DataTemplate)GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }

    public static readonly DependencyProperty IsDefaultGroupProperty = DependencyProperty.Register(
        nameof (IsDefaultGroup), typeof(bool), typeof(EGroup),
        new PropertyMetadata(false));

    public bool IsDefaultGroup
    {
        get => (bool)GetValue(IsDefaultGroupProperty);
        set => SetValue(IsDefaultGroupProperty, value);
    }

    /// <summary>
    /// Unlike Title, this defaults to null.
    /// </summary>
    public static readonly DependencyProperty WidgetPathProperty = DependencyProperty.Register(
        nameof(WidgetPath), typeof(string), typeof(EGroup), 
        new PropertyMetadata(null));

    public string WidgetPath
    {
        get => (string)GetValue(WidgetPathProperty);
        set => SetValue(WidgetPathProperty, value);
    }

    /// <summary>
    /// Typed as Visibility with a default of Visible, so a template can bind it straight to an
    /// element's Visibility without a converter.
    /// </summary>
    public static readonly DependencyProperty EffectsVisibleProperty = DependencyProperty.Register(
        nameof(EffectsVisible), typeof(Visibility), typeof(EGroup),
        new PropertyMetadata(Visibility.Visible));

    public Visibility EffectsVisible
    {
        get => (Visibility)GetValue(EffectsVisibleProperty);
        set => SetValue(EffectsVisibleProperty, value);
    }

    /// <summary>
    /// Only stored; invoking it is left to whatever the template binds it to.
    /// </summary>
    public static readonly DependencyProperty SetDefaultGroupCommandProperty = DependencyProperty.Register(
        nameof(SetDefaultGroupCommand), typeof(ICommand), typeof(EGroup),
        new PropertyMetadata(null));

    public ICommand SetDefaultGroupCommand
    {
        get => (ICommand)GetValue(SetDefaultGroupCommandProperty);
        set => SetValue(SetDefaultGroupCommandProperty, value);
    }

    /// <summary>
    /// Runs for every dependency property change on this control; only ItemTemplate changes are
    /// traced.
    /// </summary>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        if(e.Property == ItemTemplateProperty)
        {
            // A null template interpolates to an empty message.
            Logger.Trace($"{e.NewValue}");
        }

        // Calling the base keeps FrameworkElement's own reactions to property changes working,
        // such as layout invalidation and template updates.
        base.OnPropertyChanged(e);
    }
}
