/*
 * Holds the data for a prepaid premium plan offer card as WPF dependency properties: a title, two
 * decimal prices, two description strings, a list of feature items, two brushes and a command.
 * Each property is a public static registration paired with a CLR wrapper that reads and writes
 * only through GetValue and SetValue. That keeps styling, bindings and animations working. The
 * class draws nothing itself; whatever template is applied binds to these values and invokes
 * Command.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxtaVan.AccountCenter.Controls;

public class ProPrepayCard : Control
{
    #region Properties

    /// <summary>
    /// 标题
    /// </summary>
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register
        (
            nameof(Title),
            typeof(string),
            typeof(ProPrepayCard),
            new PropertyMetadata(null)
        );

    /// <summary>
    /// 原价
    /// </summary>
    public static readonly DependencyProperty OriginPriceProperty = DependencyProperty.Register
        (
            nameof(OriginPrice),
            typeof(decimal),
            typeof(ProPrepayCard),
            new PropertyMetadata(0m)
        );

    /// <summary>
    /// 折扣价
    /// </summary>
    public static readonly DependencyProperty DiscountPriceProperty = DependencyProperty.Register
        (
            nameof(DiscountPrice),
            typeof(decimal),
            typeof(ProPrepayCard),
            new PropertyMetadata(0m)
        );

    /// <summary>
    /// 描述
    /// </summary>
    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register
        (
            nameof(Description),
            typeof(string),
            typeof(ProPrepayCard),
            new PropertyMetadata(null)
        );

    /// <summary>
    /// 折扣描述
    /// </summary>
    public static readonly DependencyProperty DiscountDescriptionProperty = DependencyProperty.Register
        (
            nameof(DiscountDescription),
            typeof(string),
            typeof(ProPrepayCard),
            new PropertyMetadata(null)
        );

    /// <summary>
    /// 描述列表
    /// </summary>
    public static readonly DependencyProperty DescriptionListProperty = DependencyProperty.Register
        (
            nameof(DescriptionList),
            typeof(IEnumerable),
            typeof(ProPrepayCard),
            new PropertyMetadata(null)
        );

    /// <summary>
    /// 主题色
    /// </summary>
    public static readonly DependencyProperty ThemeBrushProperty = DependencyProperty.Register
        (
            nameof(ThemeBrush),
            typeof(Brush),
            typeof(ProPrepayCard),
            new PropertyMetadata(Brushes.Black)
        );

    /// <summary>
    /// 主题色
    /// </summary>
    public static readonly DependencyProperty ThemeBrush2Property = DependencyProperty.Register
        (
            nameof(ThemeBrush2),
            typeof(Brush),
            typeof(ProPrepayCard),
            new PropertyMetadata(null)
        );

    /// <summary>
    /// 命令
    /// </summary>
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register
        (
            nameof(Command),
            typeof(ICommand),
            typeof(ProPrepayCard),
            new PropertyMetadata(null)
        );

    /// <summary>
    /// 标题
    /// </summary>
    public string Title
    {
        // Setting this locally replaces a one-way binding on the property, so callers that bind
        // Title should change the source instead.
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// 原价
    /// </summary>
    public decimal OriginPrice
    {
        // The unbox is sound because the registration fixes the type as decimal with a 0m default,
        // so an unset price reads as 0 and never as null.
        get => (decimal)GetValue(OriginPriceProperty);
        set => SetValue(OriginPriceProperty, value);
    }

    /// <summary>
    /// 折扣价
    /// </summary>
    public decimal DiscountPrice
    {
        // No coercion links this to OriginPrice: for example, OriginPrice 99 with DiscountPrice
        // 120 is stored exactly as given.
        get => (decimal)GetValue(DiscountPriceProperty);
        set => SetValue(DiscountPriceProperty, value);
    }

    /// <summary>
    /// 描述
    /// </summary>
    public string Description
    {
        // The default is null, so an unset Description reads as null rather than an empty string.
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    /// <summary>
    /// 折扣描述
    /// </summary>
    public string DiscountDescription
    {
        // Like Description, this defaults to null until a value or binding is supplied.
        get => (string)GetValue(DiscountDescriptionProperty);
        set => SetValue(DiscountDescriptionProperty, value);
    }

    /// <summary>
    /// 描述列表
    /// </summary>
    public IEnumerable DescriptionList
    {
        // The property only reports a change when a different collection reference is assigned.
        // Adding items to the same list reaches the UI only if that collection raises its own
        // change notifications.
        get => (IEnumerable)GetValue(DescriptionListProperty);
        set => SetValue(DescriptionListProperty, value);
    }

    /// <summary>
    /// 主题色
    /// </summary>
    public Brush ThemeBrush
    {
        // When unset, this returns the shared, frozen Brushes.Black. Changing the returned brush
        // in place would throw, so assign a new brush instead.
        get => (Brush)GetValue(ThemeBrushProperty);
        set => SetValue(ThemeBrushProperty, value);
    }

    /// <summary>
    /// 主题色
    /// </summary>
    public Brush ThemeBrush2
    {
        // Unlike ThemeBrush, this defaults to null, so anything reading it must cope with no
        // brush.
        get => (Brush)GetValue(ThemeBrush2Property);
        set => SetValue(ThemeBrush2Property, value);
    }

    /// <summary>
    /// 命令
    /// </summary>
    public ICommand Command
    {
        // Nothing in this class executes the command; it only stores the value for the template to
        // bind. It defaults to null.
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    #endregion

    /// <summary>
    /// Performs no setup, because every default comes from the property registrations above.
    /// </summary>
    public ProPrepayCard()
    {
    }
}
