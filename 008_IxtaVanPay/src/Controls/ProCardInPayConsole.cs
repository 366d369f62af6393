/*
 * A lookless control for a plan card in the pay console. It exposes three dependency properties
 * for its template: a title, a price already formatted as text, and a second brush. All three
 * default to null, and their wrappers only get and set the values.
 */
using IxtaVan.Pay.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxtaVan.Pay.Controls
{
    public class ProCardInPayConsole : Control
    {
        public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(ProCardInPayConsole), new PropertyMetadata(null));

        /// <summary>
        /// The price is a string, so the code that sets it does the formatting.
        /// </summary>
        public static readonly DependencyProperty DisplayPriceProperty =
        DependencyProperty.Register("DisplayPrice", typeof(string), typeof(ProCardInPayConsole), new PropertyMetadata(null));

        /// <summary>
        /// This second brush is separate from the inherited Foreground.
        /// </summary>
        public static readonly DependencyProperty Foreground2Property =
        DependencyProperty.Register("Foreground2", typeof(Brush), typeof(ProCardInPayConsole), new PropertyMetadata(null));


        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            // Bindings and styles call SetValue directly and skip this wrapper, so no extra logic
            // placed here would run for them.
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public string DisplayPrice
        {
            get { return (string)GetValue(DisplayPriceProperty); }
            set
            {
                SetValue(DisplayPriceProperty, value);
            }
        }

        public Brush Foreground2
        {
            get { return (Brush)GetValue(Foreground2Property); }
            set { SetValue(Foreground2Property, value); }
        }
    }
}
