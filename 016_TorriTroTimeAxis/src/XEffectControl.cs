/*
 * Provides a draggable timeline block for one effect or group. It is built on Thumb, so WPF
 * reports press, move and release as drag events. Construction loads the block's style from the
 * assembly's theme dictionary, colours it by effect type, then copies the name and flags from the
 * node set as DataContext. One CancellationTokenSource serves only as a flag that tells a click
 * from a drag within a single press: it is renewed at each press and cancelled once movement
 * passes a threshold or a double-click is taken. Changing IsExtend writes back into the group node
 * and raises OnIsExtendChanged.
 */
using System;
using RGBValue = IxtaVan.Core.Color;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using System.Windows.Input;
using System.Windows.Shapes;
using System.Threading;
using System.CodeDom;

namespace TorriTro.TimeAxis
{
    public class XEffectControl : Thumb
    {
        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register("DisplayName", typeof(string), typeof(XEffectControl), new PropertyMetadata(null));
        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }
        public static readonly DependencyProperty BackgroundRGBProperty =
            DependencyProperty.Register("BackgroundRGB", typeof(RGBValue), typeof(XEffectControl), new PropertyMetadata(default(RGBValue)));
        public RGBValue BackgroundRGB
        {
            get { return (RGBValue)GetValue(BackgroundRGBProperty); }
            set { SetValue(BackgroundRGBProperty, value); }
        }

        public static readonly DependencyProperty BorderBrushRGBProperty =
            DependencyProperty.Register("BorderBrushRGB", typeof(RGBValue), typeof(XEffectControl), new PropertyMetadata(default(RGBValue)));
        public RGBValue BorderBrushRGB
        {
            get { return (RGBValue)GetValue(BorderBrushRGBProperty); }
            set { SetValue(BorderBrushRGBProperty, value); }
        }

        public static readonly DependencyProperty IsGroupProperty =
            DependencyProperty.Register("IsGroup", typeof(bool), typeof(XEffectControl), new PropertyMetadata(false));
        public bool IsGroup
        {
            get { return (bool)GetValue(IsGroupProperty); }
            set { SetValue(IsGroupProperty, value); }
        }
        /// <summary>
        /// AffectsParentArrange asks the parent panel to arrange again whenever the value changes.
        /// </summary>
        public static readonly DependencyProperty IsExtendProperty =
            DependencyProperty.Register("IsExtend", typeof(bool), typeof(XEffectControl), new FrameworkPropertyMetadata(false)
            {
                AffectsParentArrange = true,
            });
        public bool IsExtend
        {
            get { return (bool)GetValue(IsExtendProperty); }
            set { SetValue(IsExtendProperty, value); }
        }
        public static readonly DependencyProperty IsClickTriggeredProperty =
            DependencyProperty.Register("IsClickTriggered", typeof(bool), typeof(XEffectControl), new PropertyMetadata(false));
        public bool IsClickTriggered
        {
            get { return (bool)GetValue(IsClickTriggeredProperty); }
            set { SetValue(IsClickTriggeredProperty, value); }
        }

        public static readonly DependencyProperty IsChildProperty =
        DependencyProperty.Register("IsChild", typeof(bool), typeof(XEffectControl), new PropertyMetadata(false));
        public bool IsChild
        {
            get { return (bool)GetValue(IsChildProperty); }
            set { SetValue(IsChildProperty, value); }
        }
        /// <summary>
        /// Takes the strings enter, emplasis, exit or path; setting it recolours the block through
        /// OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty DefaultColorTypeProperty =
            DependencyProperty.Register("DefaultColorType", typeof(string), typeof(XEffectControl), new PropertyMetadata(null));
        public string DefaultColorType
        {
            get { return (string)GetValue(DefaultColorTypeProperty); }
            set { SetValue(DefaultColorTypeProperty, value); }
        }
        public event EventHandler<EventArgs> OnIsExtendChanged;
        /// <summary>
        /// The constructor chain runs the parameterless constructor first (style and handlers),
        /// then the colour for the node's type, then copies state from the node. IsExtend is set
        /// after DataContext, so OnPropertyChanged writes the same value back into the group.
        /// </summary>
        public XEffectControl(XNode node) : this(node.GetEffectControlDefaultType())
        {
            this.DataContext = node;
            DisplayName = node.DisplayName;
            if (node is XGroup)
            {
                var group = node as XGroup;
                IsGroup = true;
                IsExtend = group.IsExtend;
            }
            if (node is XEffect)
            {
                var xeffect = node as XEffect;
                IsClickTriggered = xeffect.IsClickTriggered;
                IsChild = xeffect.IsChild;
            }
        }
        public XEffectControl(EffectControlDefaultType defaultColor) : this()
        {
            SetDefaultColor(defaultColor);
        }
        public XEffectControl()
        {
            // Each control loads its own dictionary from the component pack URI and looks the
            // style up by key; if the key is absent, the as-cast leaves Style null.
            string styleUrl = "pack://application:,,,/TorriTro.TimeAxis;component/Themes/XEffectControl.xaml";
            string styleKey = "FB_XEffectControl_DefaultStyle";
            this.Resources = new ResourceDictionary()
            {
                Source = new Uri(styleUrl)
            };
            this.Style = this.Resources[styleKey] as Style;
            this.MouseDoubleClick += XEffectControl_MouseDoubleClick;
            DragStarted += XEffectControl_DragStarted;
            DragCompleted += XEffectControl_DragCompleted;
            DragDelta += XEffectControl_DragDelta;
            MouseRightButtonDown += XEffectControl_MouseRightButtonDown;
            // Created here so the handlers never read a null source before the first DragStarted.
            _cancellationTokenSource = new CancellationTokenSource();
        }
        /// <summary>
        /// Refreshes the name, child flag and click-trigger flag from the bound node; IsGroup,
        /// IsExtend and the colours are not touched. Only a true result from GetIsClickTriggered
        /// sets the flag.
        /// </summary>
        public void UpdateFromDataContext()
        {
            var node = this.DataContext as XNode;
            if (node == null) return;
            DisplayName = node.DisplayName;
            if (node is XEffect)
            {
                var xeffect = node as XEffect;
                IsChild = xeffect.IsChild;
            }
            else
            {
                IsChild = false;
            }
            var isClickTriggered = node.GetIsClickTriggered();
            IsClickTriggered = isClickTriggered == true;
        }
        public event EventHandler<EventArgs> XDoubleClicked;
        public event EventHandler<EventArgs> XClicked;
        public event EventHandler<EventArgs> XDragStarted;
        public event EventHandler<EventArgs> XDragCompleted;
        public event EventHandler<EventArgs> XDragDelta;
        public event EventHandler<EventArgs> XRightButtonDown;
        /// <summary>
        /// Acts as a per-press flag: cancelled means this press has become a drag or has been taken
        /// as a double-click.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Pointer position, relative to this control, at the start of the press.
        /// </summary>
        Point _startPoint;
        /// <summary>
        /// Until the flag is set, compares the pointer with the start point and starts a drag only
        /// after the straight-line distance reaches half the control's height; a block 24 pixels
        /// high needs 12 pixels. The delta that crosses the threshold raises only XDragStarted;
        /// later deltas raise XDragDelta.
        /// </summary>
        private void XEffectControl_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                XDragDelta?.Invoke(this, e);
                return;
            }
            Point currentPosition = Mouse.GetPosition(this);
            Vector distance = _startPoint - currentPosition;
            double minDistanceToActive = this.ActualHeight / 2;
            if (distance.Length >= minDistanceToActive)
            {
                _cancellationTokenSource.Cancel();
                XDragStarted?.Invoke(this, e);
            }
        }
        /// <summary>
        /// Release raises XDragCompleted when the press became a drag or double-click, otherwise
        /// XClicked, so a small wobble below the threshold still counts as a click.
        /// </summary>
        private void XEffectControl_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                XDragCompleted?.Invoke(this, e);
                return;
            }
            XClicked?.Invoke(this, e);
        }
        /// <summary>
        /// A cancelled source cannot be reset, so each press gets a new one and the old one is
        /// disposed.
        /// </summary>
        private void UpdateCancellationTokenSource()
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Dispose();
            }
            _cancellationTokenSource = new CancellationTokenSource();
        }
        /// <summary>
        /// Thumb raises this on the left-button press, before any movement, so every press starts
        /// unflagged.
        /// </summary>
        private void XEffectControl_DragStarted(object sender, DragStartedEventArgs e)
        {
            UpdateCancellationTokenSource();
            _startPoint = Mouse.GetPosition(this);
        }
        private void XEffectControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            XRightButtonDown?.Invoke(this, e);
        }
        /// <summary>
        /// Ignored once the press is already a drag. Only hits on a TextBlock or Ellipse in the
        /// template count; the flag is then set so the release does not also raise XClicked, and
        /// marking the event handled stops it from bubbling further.
        /// </summary>
        private void XEffectControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                return;
            }
            if (e.OriginalSource is TextBlock || e.OriginalSource is Ellipse)
            {
                _cancellationTokenSource.Cancel();
                XDoubleClicked?.Invoke(this, e);
                e.Handled = true;
            }
        }
        /// <summary>
        /// The new IsExtend value is written into the bound XGroup before OnIsExtendChanged fires,
        /// so handlers read the new state from the node. With any other DataContext, only the
        /// control changes.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == IsExtendProperty)
            {
                var newValue = (bool)e.NewValue;
                if (this.DataContext is XGroup)
                {
                    (this.DataContext as XGroup).IsExtend = newValue;
                    OnIsExtendChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            else if (e.Property == DefaultColorTypeProperty)
            {
                // Matching is exact and case-sensitive; null or any other string falls through
                // with no colour change.
                var v = e.NewValue as string;
                if (v == "enter")
                {
                    SetDefaultColor(EffectControlDefaultType.Enter);
                }
                else if (v == "emplasis")
                {
                    SetDefaultColor(EffectControlDefaultType.Emplasis);
                }
                else if (v == "exit")
                {
                    SetDefaultColor(EffectControlDefaultType.Exit);
                }
                else if (v == "path")
                {
                    SetDefaultColor(EffectControlDefaultType.Path);
                }
            }
            base.OnPropertyChanged(e);
        }
        /// <summary>
        /// Sets fill and border as a pair for each type; any type without its own case gets the
        /// grey pair.
        /// </summary>
        private void SetDefaultColor(EffectControlDefaultType defaultColor)
        {
            switch (defaultColor)
            {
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
                    BackgroundRGB = (RGBValue)"#9780FF";
                    BorderBrushRGB = (RGBValue)"#684CE8";
                    break;
                default:
                    BackgroundRGB = new RGBValue(177, 177, 177);
                    BorderBrushRGB = new RGBValue(90, 90, 90);
                    break;
            }
        }
        /// <summary>
        /// XMouseEnter and XMouseLeave fire before the base handler runs.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            XMouseEnter?.Invoke(this, e);
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            XMouseLeave?.Invoke(this, e);
            base.OnMouseLeave(e);
        }
        public event EventHandler<EventArgs> XMouseEnter;
        public event EventHandler<EventArgs> XMouseLeave;
    }
}
