/*
 * A lookless WPF price tag. It holds only the tag kind and the original and discounted prices as
 * dependency properties, for its template to bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.ComponentMarket.Controls
{
    public class CardTag : Control
    {
        /// <summary>
        /// Reads as CardTagEnum.Unknown until a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty CardTagTypeProperty = DependencyProperty.Register("CardTagType",
            typeof(CardTagEnum),
            typeof(CardTag),
            new PropertyMetadata(CardTagEnum.Unknown));

        /// <summary>
        /// The defaults of 1000 and 666.67 let a template show prices before binding. No value is
        /// validated, so a discount above the original price is accepted.
        /// </summary>
        public static readonly DependencyProperty OriginPriceProperty = DependencyProperty.Register("OriginPrice",
            typeof(double),
            typeof(CardTag),
            new PropertyMetadata(1000d));

        public static readonly DependencyProperty DiscountPriceProperty = DependencyProperty.Register("DiscountPrice",
            typeof(double),
            typeof(CardTag),
            new PropertyMetadata(666.67d));

        public CardTagEnum CardTagType
        {
            get => (CardTagEnum)GetValue(CardTagTypeProperty);
            set => SetValue(CardTagTypeProperty, value);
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
    }
}
