/*
 * A ListBox that adds a CornerRadius dependency property, which defaults to zero on every corner;
 * the class itself only stores the value.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Desktop.UI
{
    public class VideoOutputListBox : ListBox
    {
        public static readonly DependencyProperty CornerRadiusProperty
            = DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(VideoOutputListBox),
                new PropertyMetadata(new CornerRadius(0)));

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

    }
}
