/*
 * Builds a control base that owns its visual children directly instead of using a template.
 * Derived classes add elements through AddVisual, which keeps the _visuals list and the WPF visual
 * parent links in step; VisualChildrenCount and GetVisualChild expose that list. A transparent
 * Border is always the first child, stretched over the whole arrange rect and kept in sync with
 * Background and CornerRadius. The class also implements INotifyPropertyChanged through
 * RaisePropEvent.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Orientation = System.Windows.Controls.Orientation;

namespace TorriTro.TimeAxis
{
    public abstract class BaseCustomControl : Control, INotifyPropertyChanged
    {
        // 最小层级测量
        public const double MinMeasureSize = 10.0;

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(BaseCustomControl), new PropertyMetadata(new CornerRadius(0.0)));


        protected IList<Visual> _visuals;

        protected Border _border;

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public BaseCustomControl()
        {
            _visuals = new List<Visual>();
            // A Transparent brush, unlike a null one, makes the whole control area respond to hit
            // testing.
            _border = new Border() { Background = Brushes.Transparent };
            this.AddVisual(_border);
        }

        protected override int VisualChildrenCount
        {
            get { return _visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            // Indexes follow add order, which is also drawing order: later children render on top.
            return _visuals[index];
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == BackgroundProperty)
            {
                _border.Background = e.NewValue as Brush;
            }
            if (e.Property == CornerRadiusProperty)
            {
                _border.CornerRadius = (CornerRadius)e.NewValue;
            }
            if (e.Property == HeightProperty || e.Property == WidthProperty)
            {
                this.InvalidateArrange();
            }
            base.OnPropertyChanged(e);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The desired size is the whole available constraint, or MinMeasureSize where it is unbounded.
            double width = double.IsInfinity(constraint.Width) ? MinMeasureSize : constraint.Width;
            double height = double.IsInfinity(constraint.Height) ? MinMeasureSize : constraint.Height;
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _border.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        /// <summary>
        /// Called without an argument, the compiler passes the calling member's name.
        /// </summary>
        public void RaisePropEvent([CallerMemberName] string name = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected void AddVisual(params UIElement[] visuals)
        {
            foreach(var visual in visuals)
            {
                _visuals.Add(visual);
                // Both steps are needed: the list answers the child-count and child-lookup
                // overrides, and AddVisualChild makes the element a visual child of this control.
                this.AddVisualChild(visual);
            }
        }

        public void UpdateToDataContext()
        {
        }
    }
}
