/*
 * A lookless WPF product card with no logic of its own. Everything it shows and does comes from a
 * template that binds to its dependency properties. The command is only stored here for the
 * template to invoke.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxtaVan.ComponentMarket.Controls
{
    public class GoodCard : Control
    {
        /// <summary>
        /// The boolean flags default to false, so a card is neither hot nor owned unless set.
        /// </summary>
        public static readonly DependencyProperty IsHotProperty = DependencyProperty.Register("IsHot",
            typeof(bool),
            typeof(GoodCard),
            new PropertyMetadata(false));

        /// <summary>
        /// This has the same name, type and default as CardTag.CardTagType, so a template can bind
        /// an inner CardTag straight to it.
        /// </summary>
        public static readonly DependencyProperty CardTagTypeProperty = DependencyProperty.Register("CardTagType",
            typeof(CardTagEnum),
            typeof(GoodCard),
            new PropertyMetadata(CardTagEnum.Unknown));

        /// <summary>
        /// An empty PropertyMetadata gives no default, so Title, Description, Cover and Command
        /// stay null until set.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title",
            typeof(string),
            typeof(GoodCard),
            new PropertyMetadata());

        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description",
            typeof(string),
            typeof(GoodCard),
            new PropertyMetadata());

        /// <summary>
        /// The prices use the same placeholder defaults as CardTag, 1000 and 666.67. They are plain
        /// doubles that are never rounded, so formatting is left to the template.
        /// </summary>
        public static readonly DependencyProperty OriginPriceProperty = DependencyProperty.Register("OriginPrice",
            typeof(double),
            typeof(GoodCard),
            new PropertyMetadata(1000d));

        public static readonly DependencyProperty DiscountPriceProperty = DependencyProperty.Register("DiscountPrice",
            typeof(double),
            typeof(GoodCard),
            new PropertyMetadata(666.67d));

        /// <summary>
        /// Any Brush can serve as the cover, for example an ImageBrush for a picture or a
        /// SolidColorBrush for a flat colour.
        /// </summary>
        public static readonly DependencyProperty CoverProperty = DependencyProperty.Register("Cover",
            typeof(Brush),
            typeof(GoodCard),
            new PropertyMetadata());

        public static readonly DependencyProperty HasOwnedProperty = DependencyProperty.Register("HasOwned",
            typeof(bool),
            typeof(GoodCard),
            new PropertyMetadata(false));

        /// <summary>
        /// Nothing in this class executes the command or supplies a parameter for it. That is left
        /// to the template's bindings.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof(System.Windows.Input.ICommand),
            typeof(GoodCard),
            new PropertyMetadata());

        /// <summary>
        /// These CLR wrappers only call GetValue and SetValue. Bindings and styles set the
        /// dependency property directly, so any logic added to a wrapper would not run for bound
        /// values.
        /// </summary>
        public bool IsHot
        {
            get => (bool)GetValue(IsHotProperty);
            set => SetValue(IsHotProperty, value);
        }

        public CardTagEnum CardTagType
        {
            get => (CardTagEnum)GetValue(CardTagTypeProperty);
            set => SetValue(CardTagTypeProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public double OriginPrice
        {
            get => (double)GetValue(OriginPriceProperty);
            set => SetValue(OriginPriceProperty, value);
        }

        public double DiscountPrice
        {
            get => (double)GetValue(DiscountPriceProperty);
            set => SetValue(DiscountPriceProperty, value);
        }

        public Brush Cover
        {
            get => (Brush)GetValue(CoverProperty);
            set => SetValue(CoverProperty, value);
        }

        public bool HasOwned
        {
            get => (bool)GetValue(HasOwnedProperty);
            set => SetValue(HasOwnedProperty, value);
        }

        public System.Windows.Input.ICommand Command
        {
            get => (System.Windows.Input.ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
