/*
 * Draws thin vertical separators across an effect bar, splitting it into equal slots, one per
 * repetition; both properties affect rendering, so changing either redraws.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TorriTro.TimeAxis {
    class XEffectTrackRepeatMask : Control {
        public bool IsAppearStyle {
            get => (bool)GetValue(IsAppearStyleProperty);
            set => SetValue(IsAppearStyleProperty, value);
        }
        public static readonly DependencyProperty IsAppearStyleProperty =
                DependencyProperty.Register("IsAppearStyle", typeof(bool), typeof(XEffectTrackRepeatMask), new FrameworkPropertyMetadata(false) {
                    AffectsRender = true
                });


        public int RepeatCount {
            get => (int)GetValue(RepeatCountProperty);
            set => SetValue(RepeatCountProperty, value);
        }
        public static readonly DependencyProperty RepeatCountProperty =
                DependencyProperty.Register("RepeatCount", typeof(int), typeof(XEffectTrackRepeatMask), new FrameworkPropertyMetadata(0) {
                    AffectsRender = true
                });



        /// <summary>
        /// Nothing is drawn for fewer than two repeats, more than twenty, appear-style effects, or
        /// when each slot would be narrower than 8 units.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext) {
            base.OnRender(drawingContext);

            //重复效果的控制  分隔符
            if (this.RepeatCount < 2) {
                return;
            }
            if (this.RepeatCount > 20) { //太多没法看的
                return;
            }
            if (this.IsAppearStyle) {
                return;
            }
            if (this.RenderSize.Width / this.RepeatCount < 8) {
                return;
            }
            // Lines go at i/RepeatCount of the width for i from 1 to RepeatCount-1; with 4 repeats
            // on a 100-wide bar they fall at 25, 50 and 75.
            for (var i = 1; i < this.RepeatCount; i++) {
                var fourRemainderOne = 1.0 * i / this.RepeatCount;
                DrawSplit(drawingContext, fourRemainderOne);
            }
        }

        void DrawSplit(DrawingContext drawingContext, double ratio) {
            var middle = this.RenderSize.Width * ratio;
            drawingContext.DrawLine(new Pen(BorderBrush, 1),
                    new Point(middle, 2),
                    new Point(middle, this.RenderSize.Height - 2));
        }
    }
}
