/*
 * Window size settings for a page type, read when a page is shown in a window: a fixed size (a NaN
 * side follows the content), a resizable size with its default and bounds, and a minimum width.
 */
using System;
using System.Windows;

namespace IxtaVan.Desktop.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class PageFixSizeAttribute : Attribute
    {
        public double Width { get; }

        public double Height { get; }

        public PageFixSizeAttribute(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public SizeToContent ToSizeToContent()
        {
            bool w = double.IsNaN(Width);
            bool h = double.IsNaN(Height);
            if (w && h) return SizeToContent.WidthAndHeight;
            if (w) return SizeToContent.Width;
            if (h) return SizeToContent.Height;
            return SizeToContent.Manual;
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class PageResizableSizeAttribute : Attribute
    {
        public double DefaultWidth { get; }

        public double DefaultHeight { get; }

        public double MinWidth { get; set; }

        public double MinHeight { get; set; }

        public double MaxWidth { get; set; } = double.PositiveInfinity;

        public double MaxHeight { get; set; } = double.PositiveInfinity;

        public PageResizableSizeAttribute(double defaultWidth, double defaultHeight)
        {
            DefaultWidth = defaultWidth;
            DefaultHeight = defaultHeight;
        }

        /// <summary>
        /// Keeps a size within the bounds.
        /// </summary>
        public Size Resize(Size size)
        {
            double w = Math.Min(Math.Max(size.Width, MinWidth), MaxWidth);
            double h = Math.Min(Math.Max(size.Height, MinHeight), MaxHeight);
            return new Size(w, h);
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class PageMinWidthSize : Attribute
    {
        public double Value { get; }

        public PageMinWidthSize(double value)
        {
            Value = value;
        }
    }
}
