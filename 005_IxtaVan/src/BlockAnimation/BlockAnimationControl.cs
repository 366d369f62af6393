/*
 * Plays back a visual effect as a rectangle by sampling the effect once into a frame array and
 * then drawing one stored frame per render pass. ApplyEffect stores the effect and fills
 * m_previewObjectStates through GetPreviewObjectStates. OnRender then passes that array and the
 * shared index m_previewer to DrawStates, which steps the index and draws the frame it lands on.
 * Until ApplyEffect has run, OnRender only shows a placeholder text.
 */
using IxtaVan.Core.Animation;
using IxtaVan.Core.Helper;
using System;
using System.Globalization;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace BlockAnimation
{
    internal class BlockAnimationControl : Control
    {
        /// <summary>
        /// Side length of the block every sampled frame starts from, 100 by default; frames already
        /// sampled keep the size that was current when ApplyEffect ran.
        /// </summary>
        public double BlockSize
        {
            get { return (double)GetValue(BlockSizeProperty); }
            set { SetValue(BlockSizeProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BlockSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BlockSizeProperty =
            DependencyProperty.Register(nameof(BlockSize), typeof(double), typeof(BlockAnimationControl),
                new PropertyMetadata(100.0));

        DateTime m_fakeTimer;
        double m_previewDuration;
        double m_previewOffset;
        ObjectState[] m_previewObjectStates;
        /// <summary>
        /// Index of the frame drawn last; DrawStates advances it before reading, so with several
        /// frames the first one shown is index 1.
        /// </summary>
        int m_previewer = 0;
        Thread _renderCalculator;
        CancellationTokenSource cancellation;
        EffectInformation m_previewEffectInformation;

        /// <summary>
        /// 构造方法
        /// </summary>
        public BlockAnimationControl() : base()
        {
            m_previewer = 0;
            m_previewDuration = 1.0;
            m_previewOffset = 1.0;
            // The worker and the per-frame redraw run while the control is loaded and stop when
            // it is unloaded; a background thread never keeps the process alive.
            Loaded += (s, e) =>
            {
                cancellation = new CancellationTokenSource();
                _renderCalculator = new Thread(RenderCalculator) { IsBackground = true };
                _renderCalculator.Start();
                CompositionTarget.Rendering += CompositionTarget_Rendering;
            };
            Unloaded += (s, e) =>
            {
                cancellation.Cancel();
                CompositionTarget.Rendering -= CompositionTarget_Rendering;
            };
        }
        void RenderCalculator()
        {
            var dt = DateTime.Now;
            while (!cancellation.IsCancellationRequested)
            {
                var now = DateTime.Now;
            }
        }
        public void Reset()
        {
        }

        /// <summary>
        /// m_previewer is not reset here, so playback continues from the old index, wrapped to the
        /// new frame count on the next draw.
        /// </summary>
        public void ApplyEffect(EffectInformation target)
        {
            m_fakeTimer = DateTime.Now;
            m_previewDuration = target.Timing.Duration;
            m_previewEffectInformation = target;
            m_previewObjectStates = GetPreviewObjectStates(target);
            // This fallback runs after sampling, so it only changes m_previewDuration; the frames
            // apply the same fallback while sampling.
            if (m_previewDuration < 0) m_previewDuration = 1.0;
        }
        ObjectState[] GetPreviewObjectStates(EffectInformation target)
        {
            var length = target.Timing.Duration;
            if (length < 0) length = 1;
            // One frame per 16 ms of duration, integer-divided: a 0.5 second effect gives 500 / 16
            // = 31 steps and 32 frames.
            var step = (int)(length * 1000) / 16;
            var result = new ObjectState[step + 1];
            for (int i = 0; i <= step; i++)
            {
                // Each frame starts as a BlockSize square centred in the control's current
                // ActualWidth and ActualHeight, then goes to ToPreview with its sample time.
                var objectstate = new ObjectState(BlockSize, BlockSize,
                    ActualWidth / 2, ActualHeight / 2, ActualWidth, ActualHeight);
                // Sample time is i / step of the duration, so with 31 steps frame 0 is at time 0
                // and frame 31 at exactly the duration.
                target.ToPreview(objectstate, 1.0f * i / Math.Max(step, 1) * length);
                result[i] = objectstate;
            }
            return result;
        }
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            InvalidateVisual();
        }
        protected override void OnRender(DrawingContext dc)
        {
            if (m_previewEffectInformation == null)
            {
                dc.DrawText(new FormattedText("无动画",
                    CultureInfo.InvariantCulture,
                    FlowDirection,
                    new Typeface("Microsoft Yahei"), TextElement.GetFontSize(this), Foreground), new Point(0, 0));
            }
            else
            {
                DrawStates(dc, m_previewObjectStates, ref m_previewer);
            }
            base.OnRender(dc);
        }

        /// <summary>
        /// 从过去的状态绘制当前帧动画
        /// </summary>
        void DrawStates(DrawingContext dc, ObjectState[] objectstate, ref int prememberTarget)
        {
            // Advance and wrap together: with 32 frames, index 31 becomes 0. Playback speed
            // follows how often the control renders, not elapsed time.
            prememberTarget++;
            prememberTarget %= objectstate.Length;
            var objstate = objectstate[prememberTarget];
            if (objstate.Visibility == true)
            {
                var height = objstate.Height;
                var width = objstate.Width;
                // X and Y are the block's centre, so a block 100 wide at X 200 starts at 150.
                var x = objstate.X - width / 2;
                var y = objstate.Y - height / 2;
                dc.PushOpacity(objstate.Opacity);
                // Filled with Background and outlined with BorderBrush, using only the top border
                // thickness as the pen width.
                dc.DrawRectangle(Background, new Pen(BorderBrush, BorderThickness.Top), new Rect(x, y, width, height));
            }
        }

        private void DrawState(EffectInformation ei, DrawingContext dc, float time)
        {
            if (ei == null) return;
            var objstate = new ObjectState(BlockSize, BlockSize,
                RenderSize.Width / 2, RenderSize.Height / 2, RenderSize.Width, RenderSize.Height);

            ei.ToPreview(objstate, (float)time);
            if (objstate.Visibility == true)
            {
                var height = objstate.Height;
                var width = objstate.Width;
                var x = objstate.X - width / 2;
                var y = objstate.Y - height / 2;
                dc.PushOpacity(objstate.Opacity);
                dc.DrawRectangle(Background, new Pen(BorderBrush, BorderThickness.Top), new Rect(x, y, width, height));
            }
        }
    }
}
