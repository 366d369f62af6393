/*
 * Supplies a rounded clip shape for an inner-shadow border and the corner radius that shapes it.
 * The converter turns an InnerShadowBorder into a RectangleGeometry matching its size and top-left
 * radius, for use as a clip in the control's template. InnerShadowBorder itself only carries the
 * CornerRadius property that the template and converter read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace IxtaVan.Theme.Controls
{
    /// <summary>
    /// 定义InnerShadowBorder的裁剪值 == ControlTemplate中的cliptoBoundsConverter
    /// </summary>
    public class InnerShadowBorderClipBorderConverter : IValueConverter
    {
        /// <summary>
        /// Created on first access to Instance and then shared by every binding that uses it.
        /// </summary>
        private static Lazy<InnerShadowBorderClipBorderConverter> _innerShadowBorderClipBorderConverter = new Lazy<InnerShadowBorderClipBorderConverter>();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is InnerShadowBorder)
            {
                InnerShadowBorder border = value as InnerShadowBorder;
                // Uses the ActualWidth and ActualHeight properties, and TopLeft as both radii, ignoring the
                // other corners. Any other input gives null, meaning no clip.
                Rect rect = new Rect(0, 0, border.ActualWidth, border.ActualHeight);
                double radiu = border.CornerRadius.TopLeft;
                return new RectangleGeometry(rect, radiu, radiu);
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: converting a geometry back is not supported.
            throw new NotImplementedException();
        }

        public static InnerShadowBorderClipBorderConverter Instance => _innerShadowBorderClipBorderConverter.Value;
    }



    public class InnerShadowBorder : Control
    {
        //CornerRadius控制内阴影大小
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(InnerShadowBorder), new PropertyMetadata(new CornerRadius(5)));
        /// <summary>
        /// Defaults to 5 on every corner.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get
            {
                return ((CornerRadius)GetValue(CornerRadiusProperty));
            }

            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }
    }
}
