/*
 * A tag marker in the strip above the time ruler of an XInteractivePanel: it stands at
 * CurrentTick (seconds), holds the tag text as Content, and raises XDragStarted, XDragDelta and
 * XDragCompleted while its thumb (PART_Thumb) is dragged; the panel moves it. Without a style the
 * default template shows a small flag-shaped thumb.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TorriTro.TimeAxis
{
    [TemplatePart(Name = "PART_Thumb", Type = typeof(Thumb))]
    public class XTagItem : ContentControl
    {
        public static readonly DependencyProperty CurrentTickProperty = DependencyProperty.Register(
            nameof(CurrentTick), typeof(double), typeof(XTagItem), new PropertyMetadata(0d));

        public double CurrentTick
        {
            get { return (double)GetValue(CurrentTickProperty); }
            set { SetValue(CurrentTickProperty, value); }
        }

        public event EventHandler<EventArgs> XDragStarted;
        public event EventHandler<EventArgs> XDragDelta;
        public event EventHandler<EventArgs> XDragCompleted;

        private Thumb _thumb;

        static XTagItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XTagItem), new FrameworkPropertyMetadata(typeof(XTagItem)));
            TemplateProperty.OverrideMetadata(typeof(XTagItem), new FrameworkPropertyMetadata(CreateDefaultTemplate()));
            WidthProperty.OverrideMetadata(typeof(XTagItem), new FrameworkPropertyMetadata(12d));
            BackgroundProperty.OverrideMetadata(typeof(XTagItem), new FrameworkPropertyMetadata(Brushes.Orange));
        }

        /// <summary>
        /// A thumb drawn as a flag on a pole whose foot marks the tick, filling the 26 high box the
        /// panel gives the tag.
        /// </summary>
        private static ControlTemplate CreateDefaultTemplate()
        {
            var path = new FrameworkElementFactory(typeof(Path));
            path.SetValue(Path.DataProperty, Geometry.Parse("M 0,0 L 12,0 L 12,12 L 7,16 L 7,26 L 5,26 L 5,16 L 0,12 Z"));
            path.SetValue(Path.StretchProperty, Stretch.Fill);
            path.SetValue(Shape.FillProperty, new TemplateBindingExtension(Control.BackgroundProperty));
            var thumbTemplate = new ControlTemplate(typeof(Thumb)) { VisualTree = path };
            thumbTemplate.Seal();

            var thumb = new FrameworkElementFactory(typeof(Thumb), "PART_Thumb");
            thumb.SetValue(Control.TemplateProperty, thumbTemplate);
            thumb.SetValue(Control.BackgroundProperty, new TemplateBindingExtension(Control.BackgroundProperty));
            var template = new ControlTemplate(typeof(XTagItem)) { VisualTree = thumb };
            template.Seal();
            return template;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_thumb != null)
            {
                _thumb.DragStarted -= Thumb_DragStarted;
                _thumb.DragDelta -= Thumb_DragDelta;
                _thumb.DragCompleted -= Thumb_DragCompleted;
            }
            _thumb = GetTemplateChild("PART_Thumb") as Thumb;
            if (_thumb != null)
            {
                _thumb.DragStarted += Thumb_DragStarted;
                _thumb.DragDelta += Thumb_DragDelta;
                _thumb.DragCompleted += Thumb_DragCompleted;
            }
        }

        private void Thumb_DragStarted(object sender, DragStartedEventArgs e) => XDragStarted?.Invoke(this, EventArgs.Empty);

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e) => XDragDelta?.Invoke(this, EventArgs.Empty);

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e) => XDragCompleted?.Invoke(this, EventArgs.Empty);
    }
}
