/*
 * Shows one animation effect as a draggable Thumb coloured by its effect kind, and turns the
 * Thumb's raw drag events into either a click or a drag. The constructors chain from node to
 * colour kind to the parameterless one, so the style loads first, then colours are set, then the
 * node becomes the DataContext. DragStarted, DragDelta and DragCompleted share _tempLastPos and
 * _isMouseMoved, which decide once per press whether the release means Click or XDragCompleted.
 */
using System;
using RGBValue = IxtaVan.Core.Color;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TorriTro.TimeAxis {
    public class XEffectTrack : Thumb {
        public const double TrackMinWidth = 20d;

        public static readonly DependencyProperty BackgroundRGBProperty =
                DependencyProperty.Register("BackgroundRGB", typeof(RGBValue), typeof(XEffectTrack), new PropertyMetadata());

        public RGBValue BackgroundRGB {
            get => (RGBValue)GetValue(BackgroundRGBProperty);
            set => SetValue(BackgroundRGBProperty, value);
        }

        public static readonly DependencyProperty BorderBrushRGBProperty =
                DependencyProperty.Register("BorderBrushRGB", typeof(RGBValue), typeof(XEffectTrack), new PropertyMetadata());


        public RGBValue BorderBrushRGB {
            get => (RGBValue)GetValue(BorderBrushRGBProperty);
            set => SetValue(BorderBrushRGBProperty, value);
        }


        public int RepeatCount {
            get => (int)GetValue(RepeatCountProperty);
            set => SetValue(RepeatCountProperty, value);
        }
        public static readonly DependencyProperty RepeatCountProperty =
                DependencyProperty.Register("RepeatCount", typeof(int), typeof(XEffectTrack), new PropertyMetadata(0));

        public bool IsAppearStyle {
            get => (bool)GetValue(IsAppearStyleProperty);
            set => SetValue(IsAppearStyleProperty, value);
        }
        public static readonly DependencyProperty IsAppearStyleProperty =
                DependencyProperty.Register("IsAppearStyle", typeof(bool), typeof(XEffectTrack), new PropertyMetadata(false));




        /// <summary>
        /// Only an XEffect carries repeat data; for any other node RepeatCount and IsAppearStyle
        /// keep their defaults of 0 and false.
        /// </summary>
        public XEffectTrack(XNode node) : this(node.GetEffectControlDefaultType()) {
            DataContext = node;
            //初始化重复标记
            if (node is XEffect) {
                var effect = (XEffect)node;
                this.RepeatCount = effect.RepeatCount;
                this.IsAppearStyle = IsAppearLikeType(effect.EffectNativeType); //临时的
            }
        }

        /// <summary>
        /// Returns true only for native type 1; every other value, including ones outside the
        /// listed range, gives false.
        /// </summary>
        bool IsAppearLikeType(int effectNativeType) {
            // 原始类型01=进入，02=强调，03=退出，04=动作路径
            if (effectNativeType == 1) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each kind gets a light fill with a darker border of the same hue; any unlisted kind
        /// falls to the grey default.
        /// </summary>
        public XEffectTrack(EffectControlDefaultType defaultColor) : this() {
            switch (defaultColor) {
                case EffectControlDefaultType.Enter:
                    BackgroundRGB = new RGBValue(158, 219, 134);
                    BorderBrushRGB = new RGBValue(20, 138, 19);
                    break;
                case EffectControlDefaultType.Emplasis:
                    BackgroundRGB = new RGBValue(249, 214, 94);
                    BorderBrushRGB = new RGBValue(223, 146, 7);
                    break;
                case EffectControlDefaultType.Exit:
                    BackgroundRGB = new RGBValue(255, 175, 165);
                    BorderBrushRGB = new RGBValue(255, 53, 37);
                    break;
                case EffectControlDefaultType.Path:
                    BackgroundRGB = new RGBValue(163, 199, 216);
                    BorderBrushRGB = new RGBValue(25, 121, 155);
                    break;
                case EffectControlDefaultType.Group:
                    BackgroundRGB = "#9780FF";
                    BorderBrushRGB = "#684CE8";
                    break;
                default:
                    BackgroundRGB = new RGBValue(177, 177, 177);
                    BorderBrushRGB = new RGBValue(90, 90, 90);
                    break;
            }
        }

        public XEffectTrack() {
            var uri = new Uri("pack://application:,,,/TorriTro.TimeAxis;component/Themes/XEffectTrack.xaml");
            var key = "FB_XEffectTrack_DefaultStyle";

            Resources = new ResourceDictionary() {
                Source = uri
            };
            // The style is looked up in a dictionary loaded into this control's own Resources; if
            // the key is absent or not a Style, Style becomes null.
            Style = Resources[key] as Style;

            // Attaching here gives every constructor path the click and drag split.
            DragStarted += XEffectTrack_DragStarted;
            DragCompleted += XEffectTrack_DragCompleted;
            DragDelta += XEffectTrack_DragDelta;

        }
        //技巧：自我更新
        public void UpdateFromDataContext() {
            // Call this after the bound XEffect changes; if the DataContext is not an XEffect, the
            // earlier values stay.
            var row = this.DataContext as XEffect;
            if (row == null) {
                return;
            }
            this.RepeatCount = row.RepeatCount;
            this.IsAppearStyle = IsAppearLikeType(row.EffectNativeType); //临时的
        }

        #region 只将mouse hold and move 事件独立出去
        public event EventHandler<RoutedEventArgs> Click;
        public event EventHandler<DragDeltaEventArgs> XDragDelta;
        public event EventHandler<DragStartedEventArgs> XDragStarted;
        public event EventHandler<DragCompletedEventArgs> XDragCompleted;

        /// <summary>
        /// Press position in this control's coordinates; it is set in DragStarted and not moved
        /// afterwards, so the threshold is measured from the original press.
        /// </summary>
        private Point _tempLastPos;
        /// <summary>
        /// Set once the pointer passes the threshold and stays true until the next DragStarted.
        /// </summary>
        private bool _isMouseMoved;
        void XEffectTrack_DragDelta(object sender, DragDeltaEventArgs e) {
            if (_isMouseMoved) {
                XDragDelta?.Invoke(this, e);
            } else {
                // Example: pressed at (10,5), a pointer at (11,5) is 1 away and still counts as a
                // click, while (12,5) is 2 away, above 1.5, and starts a drag.
                Point tempCurrentPos = Mouse.GetPosition(this);
                _isMouseMoved = (_tempLastPos - tempCurrentPos).Length > 1.5;
                if (_isMouseMoved) {
                    // XDragStarted fires when movement is first detected rather than at the press,
                    // with zero offsets, and the delta that crosses the threshold is not passed to
                    // XDragDelta.
                    XDragStarted?.Invoke(this, new DragStartedEventArgs(0, 0));
                }
            }
        }

        void XEffectTrack_DragCompleted(object sender, DragCompletedEventArgs e) {
            if (_isMouseMoved) {
                XDragCompleted?.Invoke(this, e);
            } else {
                // A release without real movement is reported as Click, carrying the
                // completed-drag arguments.
                this.Click?.Invoke(this, e);
            }
           
        }

        void XEffectTrack_DragStarted(object sender, DragStartedEventArgs e) {
            _isMouseMoved = false;
            _tempLastPos = Mouse.GetPosition(this);
        }
        #endregion
        protected override void OnRender(DrawingContext drawingContext) {


            base.OnRender(drawingContext);

        }
    }
}
