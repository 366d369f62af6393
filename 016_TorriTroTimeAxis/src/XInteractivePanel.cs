/*
 * Hosts the timeline editor as a WPF panel that keeps its own visual children in ordered layer
 * lists instead of the Children collection. LoadSequence turns each top-level XEffect or XGroup of
 * an XSequence into an XNodePair. Each pair holds an information control and a time track. Group
 * children become nested pairs. Every control and track is added both to its layer list and to the
 * visual tree, and the panel subscribes to its click and drag events. ArrangeOverride flattens the
 * pairs into row order and places row N at N*(NodeMargin+NodeHeight) below the tick area. It then
 * arranges the scrollers, ruler, selection and background parts. ClearSequence must undo every
 * layer entry, visual registration and event subscription that the load methods make.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace TorriTro.TimeAxis
{
    public partial class XInteractivePanel : Panel
    {
        /// <summary>
        /// 各Control之间的垂直间隔
        /// </summary>
        public const double NodeMargin = 6;

        /// <summary>
        /// 各Control的默认高度
        /// </summary>
        public const double NodeHeight = 20;

        /// <summary>
        /// 最小限制时间区间
        /// </summary>
        public const double MinInterval = 0.01;

        /// <summary>
        /// 刻度区域字体垂直偏移量
        /// </summary>
        public double TickAreaFontOffset = 0;

        /// <summary>
        /// Transparent rather than null background, so the panel is hit-testable over empty areas;
        /// it is the first visual child and is arranged to the full final size after everything
        /// else.
        /// </summary>
        private System.Windows.Controls.Border _backgroundBorder;

        /// <summary>
        /// 自动吸附距离
        /// </summary>
        private const double AutoAbsorbDistance = 10;

        /// <summary>
        /// 由外部数据传入的临时可被吸附的对象锚点
        /// </summary>
        private double[] _tempAbsorbPoints;

        private WallpaperType _wallpaperType;
        System.Windows.Controls.Border _trueBackgroundBorder;
        private System.Windows.Controls.Image _image;
        private System.Windows.Controls.MediaElement _mediaElement;

        private const double MoveViewMiniDeltaChange = 0;

        /// <summary>
        /// 离开浏览面板导致鼠标位置超过时间刻度调整当前时间控制器的更新间隔
        /// </summary>
        private const int TempUpdateMouseThreadInterval = 16;

        /// <summary>
        /// 整个序列区间最大持续区间
        /// </summary>
        private const double MaxDuration = 18000;

        /// <summary>
        /// 当前时间刻度拖动手柄
        /// </summary>
        private Thumb _currentTimeThumb;

        /// <summary>
        /// 当前时间手柄
        /// </summary>
        private Thumb _currentTimeHandler;

        /// <summary>
        /// 时间刻度区域
        /// </summary>
        private Border _tickAreaBorder1;

        /// <summary>
        /// 整个序列区间最大持续时间
        /// </summary>
        private double _tempMaxDuration;

        /// <summary>
        /// 配合鼠标移动调整当前时间的临时线程
        /// </summary>
        private System.Threading.Thread _tempCurrentTimeUpdateMouseThread;

        /// <summary>
        /// Wakes the parked current-time thread (Thread.Suspend/Resume are not supported on .NET).
        /// </summary>
        private readonly System.Threading.AutoResetEvent _tempCurrentTimeUpdateMouseThreadWake = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// 配合鼠标移动调整当前时间的临时线程取消控制线程
        /// </summary>
        private System.Threading.CancellationTokenSource _tempCurrentTimeUpdateMouseThreadCancellationTokenSource;

        /// <summary>
        /// 配合鼠标移动调整当前时间的临时线程强制终止标记
        /// </summary>
        private volatile bool _tempCurrentTimeUpdateMouseThreadAbortFlag = false;

        /// <summary>
        /// 选择的标记
        /// </summary>
        private System.Windows.Controls.Border _selectionFrame;

        /// <summary>
        /// 即将选中的机位标记
        /// </summary>
        private FrameworkElement _moveInsertFrame;

        /// <summary>
        /// 上一次发生选择变化时的下标
        /// </summary>
        private int _cacheFindIndex;

        /// <summary>
        /// 效应范围
        /// </summary>
        private int[] _effectRange;

        private Thumb _horiLeftThumb;

        private Thumb _horiRightThumb;

        private Thumb _horiMainThumb;

        /// <summary>
        /// 横向滚动条临时持续时间
        /// </summary>
        private double _horizontalScroller_TempDuration;

        /// <summary>
        /// 横向滚动条主体偏移量
        /// </summary>
        private double _horizontalScroller_MainDelta;

        /// <summary>
        /// 横向滚动条初始位置
        /// </summary>
        private double _horizontalScroller_StartTick;

        private const double AutoScrollUnit = 35;

        /// <summary>
        /// 信息显示区域背景
        /// </summary>
        private System.Windows.Controls.Border _backgroundInformationBorder;

        private GridSplitter _informationSpliter;

        /// <summary>
        /// 临时目标插入下标
        /// </summary>
        private int? _tempTargetInsertIndex = null;

        /// <summary>
        /// 统一范围应用模式
        /// </summary>
        private EffectRangeUnityEnum _tempEffectRangeUnityValue;

        /// <summary>
        /// 统一范围应用的临时选中组编号
        /// </summary>
        private int _tempEffectRangeUnityGroupUID;

        /// <summary>
        /// 配合鼠标移动调整目标位置的插入的临时线程
        /// </summary>
        private System.Threading.Thread _tempInformationControlUpdateMouseThread;

        /// <summary>
        /// 配合鼠标移动调整目标位置的插入的临时线程取消控制线程
        /// </summary>
        private System.Threading.CancellationTokenSource _tempInformationControlUpdateMouseThreadCancellationTokenSource;

        /// <summary>
        /// 配合鼠标移动调整目标位置的插入的临时线程强制终止标记
        /// </summary>
        private volatile bool _tempInformationControlUpdateMouseThreadAbortFlag = false;

        /// <summary>
        /// 信息区拖动时钟
        /// </summary>
        private Timer _tempInformationControlDragDeltaTimer;

        /// <summary>
        /// 强行指定的起始拖动控制器
        /// </summary>
        private FrameworkElement _tempInformationControlDragDeltaStartControl;

        /// <summary>
        /// 选择控制范围主体
        /// </summary>
        private Thumb _mainSelectionThumb1;

        /// <summary>
        /// 左边的选择控制范围主体手柄
        /// </summary>
        private Thumb _leftSelectionHandler;

        /// <summary>
        /// 左边的选择控制范围主体手柄
        /// </summary>
        private Thumb _leftSelectionHandler2;

        /// <summary>
        /// 右边的选择控制范围主体手柄
        /// </summary>
        private Thumb _rightSelectionHandler;

        /// <summary>
        /// 控制区的范围选中效应列表
        /// </summary>
        private List<Tuple<XNodePair, TimeRangeData>> _tempSelectionControlNodes;

        /// <summary>
        /// 控制区按照时间进行约束的持续时间
        /// </summary>
        private double _tempSelectionControlNodeDuration;

        /// <summary>
        /// 鼠标拖动调整边框区域范围的移动线程
        /// </summary>
        private System.Threading.Thread _tempSelectionRangeUpdateMouseThread;

        /// <summary>
        /// Wakes the parked selection-range thread (Thread.Suspend/Resume are not supported on .NET).
        /// </summary>
        private readonly System.Threading.AutoResetEvent _tempSelectionRangeUpdateMouseThreadWake = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// 鼠标拖动调整边框区域范围的移动线程的取消控制线程
        /// </summary>
        private System.Threading.CancellationTokenSource _tempSelectionRangeUpdateMouseThreadCancellationTokenSource;

        /// <summary>
        /// 鼠标拖动调整边框区域范围的移动线程强制终止标记
        /// </summary>
        private volatile bool _tempSelectionRangeUpdateMouseThreadAbortFlag = false;

        /// <summary>
        /// 鼠标拖动调整边框区域范围的延迟消息触发区域
        /// </summary>
        private volatile DragOutAreaType tempSelectionRangeUpdateDragOutAreaType;

        /// <summary>
        /// 鼠标拖动调整边框区域范围的延迟消息触发器
        /// </summary>
        private DelayMessageInvoker _delayMessageInvoker;

        /// <summary>
        /// 鼠标是否在此区域中leave出去
        /// </summary>
        private MouseEnterLeaveEnum _mouseEnterLeave;

        private System.Windows.Controls.Border _backgroundTrackPanel;

        private System.Windows.Controls.Border _triggerTrackPanel;

        /// <summary>
        /// 鼠标点击队列，用于判断是否是双击
        /// </summary>
        private ClickQuene _clickQueue;

        private int _uidSource;

        /// <summary>
        /// 可视的纵坐标范围
        /// </summary>
        private double _verticalScroller_ViewportHeight;

        /// <summary>
        /// 临时高度
        /// </summary>
        private double _verticalScroller_TempHeight;

        /// <summary>
        /// 纵坐标滚动条初始位置
        /// </summary>
        private double _verticalScroller_StartOffset;

        /// <summary>
        /// 纵坐标滚动条开始时鼠标的指针位置
        /// </summary>
        private Point _verticalScroller_StartPoint;

        /// <summary>
        /// 控制条偏移
        /// </summary>
        private double _verticalScroller_Delta;

        private Thumb _verticalThumb;

        private XInteractivePanel_TickPanel _tickPanelHead;

        private MouseDownOperationEnum _currentMouseOperation;
        private MouseDownStateEnum _currentMouseState;
        private Point _startMouseDownPosition;
        private double _startScrollerVerticalOffset;

        /// <summary>
        /// 鼠标移动影响的XNodePair
        /// </summary>
        private XNodePair[] _tempDesendants;

        /// <summary>
        /// 鼠标移动时XNodePair的类型
        /// </summary>
        private int[] _tempDesendantTypes;

        /// <summary>
        /// 鼠标拖动指针是否发生了移动
        /// </summary>
        private bool _tempMouseIsMoved = false;

        /// <summary>
        /// 视图值范围
        /// </summary>
        public TimeRangeData ViewRangeData
        {
            // Backed by ViewRangeDataProperty; ArrangeOverride passes it on as the time window
            // every track's x position, width and clip are measured against.
            get { return (TimeRangeData)GetValue(ViewRangeDataProperty); }
            set { SetValue(ViewRangeDataProperty, value); }
        }

        /// <summary>
        /// 总持续时间（刻度宽度）
        /// </summary>
        public double Duration
        {
            get { return (double)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        /// <summary>
        /// 纵坐标位置
        /// </summary>
        public double ScrollerVerticalOffset
        {
            // The stored value is not bounded; ArrangeNode clamps a copy to between 0 and the
            // content height minus the viewport height and never writes the clamped value back.
            get { return (double)GetValue(ScrollerVerticalOffsetProperty); }
            set { SetValue(ScrollerVerticalOffsetProperty, value); }
        }

        /// <summary>
        /// 信息区域的宽度
        /// </summary>
        public double InformationAreaWidth
        {
            // Left column width: information controls are arranged at x 0 with this width, tracks
            // start at this x, and ArrangeNode also forces every control's Width to it.
            get { return (double)GetValue(InformationAreaWidthProperty); }
            set { SetValue(InformationAreaWidthProperty, value); }
        }

        /// <summary>
        /// 视觉元素图层重新排序的顺序，必须和定义的顺序一致
        /// </summary>
        protected override int VisualChildrenCount => _backgroundLayer.Count +
                                                      _tagsLayer.Count +
                                                      _tickLayer.Count +
                                                      _horizontalSelectionRangeLayer.Count +
                                                      _trackLayer.Count +
                                                      _groupSpliterLayer.Count +
                                                      _verticalSelectionRangeLayer.Count +
                                                      _informationLayer.Count +
                                                      _topMostLayer.Count +
                                                      _secondaryMaskLayer0.Count +
                                                      _secondaryMaskLayer1.Count +
                                                      _secondaryMaskLayer2.Count;

        /// <summary>
        /// Walks the layers in the same order VisualChildrenCount sums them, subtracting each
        /// layer's count until the index falls inside one; this order is also the drawing order, so
        /// later layers render on top. Example: with 1 background element and 2 tags, index 2
        /// becomes 2-1=1, which is below 2, so it returns _tagsLayer[1].
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index < _backgroundLayer.Count)
            {
                return _backgroundLayer[index];
            }

            index -= _backgroundLayer.Count;
            if (index < _tagsLayer.Count)
            {
                return _tagsLayer[index];
            }

            index -= _tagsLayer.Count;
            if (index < _tickLayer.Count)
            {
                return _tickLayer[index];
            }

            index -= _tickLayer.Count;
            if (index < _horizontalSelectionRangeLayer.Count)
            {
                return _horizontalSelectionRangeLayer[index];
            }

            index -= _horizontalSelectionRangeLayer.Count;
            if (index < _trackLayer.Count)
            {
                return _trackLayer[index];
            }

            index -= _trackLayer.Count;
            if (index < _groupSpliterLayer.Count)
            {
                return _groupSpliterLayer[index];
            }

            index -= _groupSpliterLayer.Count;
            if (index < _verticalSelectionRangeLayer.Count)
            {
                return _verticalSelectionRangeLayer[index];
            }

            index -= _verticalSelectionRangeLayer.Count;
            if (index < _informationLayer.Count)
            {
                return _informationLayer[index];
            }

            index -= _informationLayer.Count;
            if (index < _topMostLayer.Count)
            {
                return _topMostLayer[index];
            }

            index -= _topMostLayer.Count;
            if (index < _secondaryMaskLayer0.Count)
            {
                return _secondaryMaskLayer0[index];
            }

            index -= _secondaryMaskLayer0.Count;
            if (index < _secondaryMaskLayer1.Count)
            {
                return _secondaryMaskLayer1[index];
            }

            index -= _secondaryMaskLayer1.Count;
            if (index < _secondaryMaskLayer2.Count)
            {
                return _secondaryMaskLayer2[index];
            }

            index -= _secondaryMaskLayer2.Count;
            // Reached only when the index is past the sum of all listed layers; the remainder goes
            // to Panel's own child lookup.
            return base.GetVisualChild(index);
        }

        /// <summary>
        /// 刻度区域的高度
        /// </summary>
        public double TickAreaHeight = 60;

        /// <summary>
        /// 固定持续时间刻度区域阈值
        /// </summary>
        public double ThumbAxisOffset = 24;

        /// <summary>
        /// 纵坐标滚动条宽度
        /// </summary>
        public double ScrollerVerticalWidth = 9;

        /// <summary>
        /// 横坐标滚动条高度
        /// </summary>
        public double ScrollerHorizontalHeight = 10;

        /// <summary>
        /// 绘图顺序
        /// </summary>
        private List<FrameworkElement> _backgroundLayer = new List<FrameworkElement>();

        /// <summary>
        /// Each layer list must stay in step with AddVisualChild/RemoveVisualChild: an element only
        /// in the list is enumerated but not parented, and one only registered is parented but
        /// never returned by GetVisualChild.
        /// </summary>
        private List<XTagItem> _tagsLayer = new List<XTagItem>();

        private List<FrameworkElement> _tickLayer = new List<FrameworkElement>();

        private List<Border> _horizontalSelectionRangeLayer = new List<Border>();

        private List<FrameworkElement> _trackLayer = new List<FrameworkElement>();

        private List<FrameworkElement> _groupSpliterLayer = new List<FrameworkElement>();

        private List<FrameworkElement> _verticalSelectionRangeLayer = new List<FrameworkElement>();

        private List<FrameworkElement> _overTagsLayer = new List<FrameworkElement>();

        private List<FrameworkElement> _informationLayer = new List<FrameworkElement>();

        private List<FrameworkElement> _topMostLayer = new List<FrameworkElement>();

        private List<FrameworkElement> _secondaryMaskLayer0 = new List<FrameworkElement>();

        private List<FrameworkElement> _secondaryMaskLayer1 = new List<FrameworkElement>();

        private List<FrameworkElement> _secondaryMaskLayer2 = new List<FrameworkElement>();

        /// <summary>
        /// 名称过滤器
        /// </summary>
        protected NameFilter _nameFilter = new DefaultNameFilter();

        /// <summary>
        /// Never null: LoadSequence replaces a null argument with an empty sequence, and
        /// ClearSequence resets it to a new empty one.
        /// </summary>
        private XSequence _sequence = new XSequence();

        /// <summary>
        /// Top-level pairs in sequence order; group children live in each pair's Children, not
        /// here, so the flattened row order comes from GetDesendants.
        /// </summary>
        private XNodePairList _pairs = new XNodePairList();

        /// <summary>
        /// 分割线区域
        /// </summary>
        private List<int> _groupSpliterIndexes = new List<int>();

        /// <summary>
        /// 控制区按照时间进行约束的最小时间
        /// </summary>
        private double _tempSelectionControlNodeMin = -1;

        /// <summary>
        /// 加载框架相应的事件取消令牌
        /// </summary>
        private System.Threading.CancellationTokenSource _eventCancellationTokenSource = new System.Threading.CancellationTokenSource();

        /// <summary>
        /// The background border is added first so it is visual child 0 and drawn beneath every
        /// later layer; the Load* calls then build each part in turn.
        /// </summary>
        public XInteractivePanel()
        {
            _backgroundBorder = new System.Windows.Controls.Border() { Background = Brushes.Transparent };
            _backgroundLayer.Add(_backgroundBorder);
            AddVisualChild(_backgroundBorder);
            LoadBackgroundImage();
            LoadHorizontalScroller();
            LoadVerticalScroller();
            LoadTickPanel();
            LoadTrackPanel();
            LoadInteractivePanel();
            LoadSelectionControl();
            LoadCurrentTimeControl();
            LoadEffectRangeSelectionFrame();
            LoadEventCancellationTokenSource();
            MinWidth = 180;
            MinHeight = 180;
            this.SizeChanged+= XInteractivePanel_SizeChanged;
        }

        private void XInteractivePanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// 从XSequence文件导入至交互区
        /// </summary>
        /// <param name="sequence"></param>
        public void LoadSequence(XSequence sequence)
        {
            // Clearing first detaches the old controls and handlers; it also resets the _sequence
            // field, but UpdateSequence passes that same field as the argument, and the parameter
            // still holds the reference, so the data survives.
            ClearSequence();    //清理原始序列信息
            if (sequence == null)
            {
                // A null argument loads as an empty sequence, leaving zero rows.
                sequence = new XSequence();
            }
            this._sequence = sequence;
            XNodePairList newPairs = new XNodePairList();
            int nodeCount = _sequence.Nodes.Count;
            for (int index = 0; index < nodeCount; index++)
            {
                var node = _sequence.Nodes[index];
                // Only XEffect and XGroup nodes produce rows; any other node type gets no pair.
                if (node is XEffect)
                {
                    LoadEffect(newPairs, (XEffect)node);
                }
                else if (node is XGroup)
                {
                    LoadGroup(newPairs, (XGroup)node);
                }
            }
            // Assigned only after every pair is built, so _pairs never holds a half-filled list.
            this._pairs = newPairs;
            ResetUIDGenerator();
            // Splitters are recomputed from the flattened rows of the new pairs before the layout
            // pass is requested.
            XNodePair[] desendants = GetDesendants(newPairs);
            UpdateGroupSpliters(ref desendants);
            this.InvalidateArrange();
        }

        /// <summary>
        /// Full rebuild from the current data: every control and track is discarded and created
        /// again, with handlers subscribed anew.
        /// </summary>
        public void UpdateSequence()
        {
            LoadSequence(this._sequence);
        }

        /// <summary>
        /// Lighter refresh that pushes data changes into the existing controls and tracks of both
        /// levels; it adds or removes no rows, so changes in count or group expansion need
        /// UpdateSequence instead.
        /// </summary>
        public void UpdateInformations()
        {
            foreach (var pair in _pairs)
            {
                pair.Control.UpdateFromDataContext();
                pair.Track.UpdateFromDataContext();
                foreach (var childPair in pair.Children)
                {
                    childPair.Control.UpdateFromDataContext();
                    childPair.Track.UpdateFromDataContext();
                }
            }
        }

        /// <summary>
        /// 移除XNodePair结构体
        /// </summary>
        /// <param name="pair"></param>
        private void RemovePair(XNodePair pair)
        {
            // Detaches only the pair's own control and track from its layer and the visual tree;
            // its event subscriptions and any child pairs are left as they are.
            _informationLayer.Remove(pair.Control);
            RemoveVisualChild(pair.Control);
            _trackLayer.Remove(pair.Track);
            RemoveVisualChild(pair.Track);
        }

        /// <summary>
        /// 创建信息控制区，存在样式时应用该样式
        /// </summary>
        /// <param name="effect"></param>
        /// <returns></returns>
        private XEffectControl CreateInformationControl(XNode effect)
        {
            // The style is applied only when InformationStyle is set, so the control otherwise
            // keeps its default look.
            if (InformationStyle != null)
            {
                return new XEffectControl(effect) { Style = InformationStyle };
            }
            return new XEffectControl(effect);
        }

        /// <summary>
        /// 载入顶级效应节点
        /// </summary>
        /// <param name="pairs"></param>
        /// <param name="effect"></param>
        private void LoadEffect(List<XNodePair> pairs, XEffect effect)
        {//******载入顶级节点
            // Top-level effects are flagged IsChild = false, and LoadChild sets the flag to true,
            // so the same XEffect type records which level it sits on.
            XNodePair newPair = new XNodePair();
            //------定义数据内容
            effect.IsChild = false;
            newPair.Node = effect;    //这是最基础的效应数据与操作方式
            newPair.Control = CreateInformationControl(effect);
            newPair.Track = new XEffectTrack(effect);

            //------添加信息操作监听器
            newPair.Track.Click += Track_Click;
            newPair.Track.XDragStarted += Track_DragStarted;
            newPair.Track.XDragDelta += Track_DragDelta;
            newPair.Track.XDragCompleted += Track_DragCompleted;

            newPair.Control.XClicked += Control_XClicked;
            newPair.Control.XRightButtonDown += Control_XRightButtonDown;
            newPair.Control.DragStarted += Control_DragStarted;
            newPair.Control.DragDelta += Control_DragDelta;
            newPair.Control.XDoubleClicked += Control_XDoubleClicked;
            newPair.Control.XDragStarted += Control_XDragStarted;
            newPair.Control.XMouseEnter += Control_XMouseEnter;
            newPair.Control.XMouseLeave += Control_XMouseLeave;

            // The pair joins the caller's list and both layers together; the caller's list becomes
            // _pairs only after the whole load finishes.
            pairs.Add(newPair);
            _informationLayer.Add(newPair.Control);
            AddVisualChild(newPair.Control);
            _trackLayer.Add(newPair.Track);
            AddVisualChild(newPair.Track);
        }

        /// <summary>
        /// 将子Effect添加到XNodePair中
        /// </summary>
        /// <param name="group"></param>
        /// <param name="effect"></param>
        /// <param name="isExtend"></param>
        private void LoadChild(XNodePair group, XEffect effect, bool isExtend)
        {//****************载入二级节点
            // Same wiring as LoadEffect, except that children get no mouse enter/leave handlers
            // and are added to the group pair's Children instead of the top-level list.
            XNodePair child = new XNodePair();
            //------定义数据内容
            effect.IsChild = true;
            child.Node = effect;
            child.Control = CreateInformationControl(effect);   //控制区域负责控制XEffect的具体描述数据,UI改绑到XEffect的数据
            child.Track = new XEffectTrack(effect); //Track区域绘制的矩形框和时间刻度先绑定XEffect

            //------添加信息操作监听器
            child.Track.Click += Track_Click;
            child.Track.XDragStarted += Track_DragStarted;
            child.Track.XDragDelta += Track_DragDelta;
            child.Track.XDragCompleted += Track_DragCompleted;

            child.Control.XClicked += Control_XClicked;
            child.Control.XRightButtonDown += Control_XRightButtonDown;
            child.Control.DragStarted += Control_DragStarted;
            child.Control.DragDelta += Control_DragDelta;
            child.Control.XDoubleClicked += Control_XDoubleClicked;
            child.Control.XDragStarted += Control_XDragStarted;

            group.Children.Add(child);
            _informationLayer.Add(child.Control);
            AddVisualChild(child.Control);
            _trackLayer.Add(child.Track);
            AddVisualChild(child.Track);
            // Children of a collapsed group stay in the visual tree but are Hidden, so they take
            // no new elements when the group expands; expansion goes through
            // Control_OnIsExtendChanged, which rebuilds everything.
            child.Track.Visibility = isExtend ? Visibility.Visible : Visibility.Hidden;
            child.Control.Visibility = isExtend ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Reuses existing child pairs looked up by effect UID in the map and removes each one it
        /// takes. Afterwards the map holds only pairs whose effects are no longer in the group.
        /// Effects with no entry get a fresh pair through LoadChild.
        /// </summary>
        private void UpdateGroup(List<XNodePair> newPairs, Dictionary<int, XNodePair> map, XNodePair groupPair)
        {
            var group = groupPair.Node as XGroup;
            int count = group.Children.Count;
            // Cleared before refilling, so the pair's children end up in the group's current
            // order.
            groupPair.Children.Clear();
            for (int index = 0; index < count; index++)
            {
                var effect = group.Children[index];
                if (map.TryGetValue(effect.UID, out var child))
                {
                    map.Remove(effect.UID);
                    groupPair.Children.Add(child);
                }
                else if (effect != null)
                {
                    LoadChild(groupPair, effect, group.IsExtend);
                }
            }
        }

        /// <summary>
        /// The group row's control is the only one with an OnIsExtendChanged subscription, since
        /// only groups can expand or collapse.
        /// </summary>
        private void LoadGroup(List<XNodePair> pairs, XGroup group)
        {
            //*************－载入一级节点
            XNodePair newPair = new XNodePair();
            //------定义数据内容
            newPair.Node = group;    //第一级数据使用Group数据
            newPair.Control = CreateInformationControl(group);   //控制区域负责控制XEffect的具体描述数据,UI改绑到XEffect的数据
            newPair.Track = new XEffectTrack(group); //Track区域绘制的矩形框和时间刻度

            //------添加信息操作监听器
            newPair.Track.Click += Track_Click;
            newPair.Track.XDragStarted += Track_DragStarted;
            newPair.Track.XDragDelta += Track_DragDelta;
            newPair.Track.XDragCompleted += Track_DragCompleted;
            newPair.Control.OnIsExtendChanged += Control_OnIsExtendChanged;
            newPair.Control.XRightButtonDown += Control_XRightButtonDown;
            newPair.Control.XClicked += Control_XClicked;
            newPair.Control.DragStarted += Control_DragStarted;
            newPair.Control.DragDelta += Control_DragDelta;
            newPair.Control.XDoubleClicked += Control_XDoubleClicked;
            newPair.Control.XDragStarted += Control_XDragStarted;

            pairs.Add(newPair);
            _informationLayer.Add(newPair.Control);
            AddVisualChild(newPair.Control);
            _trackLayer.Add(newPair.Track);
            AddVisualChild(newPair.Track);

            // All children are loaded whatever the expansion state; group.IsExtend decides only
            // their initial visibility.
            int count = group.Children.Count;
            for (int index = 0; index < count; index++)
            {
                var effect = group.Children[index];
                LoadChild(newPair, effect, group.IsExtend);
            }
        }

        /// <summary>
        /// Expanding or collapsing changes the number of rows. The effect range is reported first.
        /// The sequence is then rebuilt so rows and pairs match the new state. Selection range data
        /// is recomputed against the rebuilt rows before layout.
        /// </summary>
        private void Control_OnIsExtendChanged(object sender, EventArgs e)
        {
            OnEffectRangeChanged(this.EffectRange);
            UpdateSequence();
            UpdateSelectionRangeData();
            this.InvalidateArrange();
        }

        /// <summary>
        /// Undoes LoadEffect, LoadChild and LoadGroup for every pair and child. It removes each
        /// from its layer and the visual tree and unsubscribes its handlers, so discarded controls
        /// stop calling back into this panel. The references are then cleared.
        /// </summary>
        public void ClearSequence()
        {
            int pairCount = _pairs.Count;
            for (int index = 0; index < pairCount; index++)
            {
                var pair = _pairs[index];
                _trackLayer.Remove(pair.Track);
                _informationLayer.Remove(pair.Control);
                RemoveVisualChild(pair.Track);
                RemoveVisualChild(pair.Control);
                pair.Track.Click -= Track_Click;
                pair.Track.XDragStarted -= Track_DragStarted;
                pair.Track.XDragDelta -= Track_DragDelta;
                pair.Track.XDragCompleted -= Track_DragCompleted;
                pair.Control.OnIsExtendChanged -= Control_OnIsExtendChanged;
                pair.Control.XClicked -= Control_XClicked;
                pair.Control.XRightButtonDown -= Control_XRightButtonDown;
                pair.Control.DragStarted -= Control_DragStarted;
                pair.Control.DragDelta -= Control_DragDelta;
                pair.Control.XDoubleClicked -= Control_XDoubleClicked;
                pair.Control.XDragStarted -= Control_XDragStarted;
                pair.Control.XMouseEnter -= Control_XMouseEnter;
                pair.Control.XMouseLeave -= Control_XMouseLeave;
                pair.Track = null;
                pair.Control = null;
                for (int childIndex = 0; childIndex < pair.Children.Count; childIndex++)
                {
                    var childPair = pair.Children[childIndex];
                    _trackLayer.Remove(childPair.Track);
                    _informationLayer.Remove(childPair.Control);
                    RemoveVisualChild(childPair.Track);
                    RemoveVisualChild(childPair.Control);
                    childPair.Track.Click -= Track_Click;
                    childPair.Track.XDragStarted -= Track_DragStarted;
                    childPair.Track.XDragDelta -= Track_DragDelta;
                    childPair.Track.XDragCompleted -= Track_DragCompleted;
                    childPair.Control.OnIsExtendChanged -= Control_OnIsExtendChanged;
                    childPair.Control.XClicked -= Control_XClicked;
                    childPair.Control.XRightButtonDown -= Control_XRightButtonDown;
                    childPair.Control.DragStarted -= Control_DragStarted;
                    childPair.Control.DragDelta -= Control_DragDelta;
                    childPair.Control.XDoubleClicked -= Control_XDoubleClicked;
                    childPair.Control.XDragStarted -= Control_XDragStarted;
                    childPair.Track = null;
                    childPair.Control = null;
                }

                pair.Children.Clear();
            }

            // The track and information layers are then emptied entirely and the sequence reset to
            // empty, leaving the panel with no rows until the next load.
            _pairs.Clear();
            _pairs = new XNodePairList();
            _trackLayer.Clear();
            _informationLayer.Clear();
            _sequence = new XSequence();
        }

        /// <summary>
        /// Rows are placed first from the flattened pairs. Selection frames are then arranged from
        /// the same array, so they line up with the row positions just computed. The remaining
        /// parts follow, and the background border fills the whole area last.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            //获取所有的节点

            XNodePair[] desendants = GetDesendants(_pairs);
            //计算各个节点的布局
            ArrangeNode(ref _sequence, ref desendants, finalSize, TickAreaHeight, ScrollerVerticalOffset, ScrollerVerticalWidth,
                ScrollerHorizontalHeight, InformationAreaWidth, NodeMargin, NodeHeight, ViewRangeData);
            ArrangeHorizontalScroller(finalSize);
            ArrangeVerticalScroller(finalSize);
            ArrangeTickPanel(finalSize);
            ArrangeSelectionControl(finalSize);
            ArrangeCurrentTimeControl(finalSize);
            ArrangeSelectedFrames(finalSize,in desendants);
            ArrangeGroupSpliterLayer(finalSize);
            ArrangeBackgroundImage(finalSize);
            ArrangeTrackPanel(finalSize);
            ArrangeInteractivePanel(finalSize);
            ArrangePlaceHolder(finalSize);
            ArrangeTagPanel(finalSize);
            desendants = null;
            _backgroundBorder.Arrange(new Rect(finalSize));
            // Panel's own arrange covers only its Children collection and returns finalSize.
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// 布局节点，不进行缩放处理，处理节点下标与节点UI位置的映射关系以及遮挡关系
        /// </summary>
        /// <param name="sequence"></param>
        /// <param name="desendants"></param>
        /// <param name="finalSize"></param>
        /// <param name="tickAreaHeight"></param>
        /// <param name="scrollerVerticalOffset"></param>
        /// <param name="scrollerVerticalWidth"></param>
        /// <param name="scrollerHorizontalHeight"></param>
        /// <param name="informationAreaWidth"></param>
        /// <param name="nodeMargin"></param>
        /// <param name="nodeHeight"></param>
        /// <param name="rangeData"></param>
        private void ArrangeNode(ref XSequence sequence, ref XNodePair[] desendants, Size finalSize, double tickAreaHeight, double scrollerVerticalOffset, double scrollerVerticalWidth, double scrollerHorizontalHeight, double informationAreaWidth, double nodeMargin, double nodeHeight, TimeRangeData rangeData)
        {
            // Example: a panel 400 high with a 60 tick area and a 10 horizontal scroller leaves a
            // viewport of 400-60-10=330.
            double sequenceVisualTotalHeight = GetSequenceVisualTotalHeight(ref sequence, nodeMargin, nodeHeight);
            double visualRequestedHeight = finalSize.Height - tickAreaHeight - scrollerHorizontalHeight;

            // Example: a total of 500 against a viewport of 330 leaves a clip height of 170. An
            // offset of 250 is then used as 170, and -5 as 0. When the content fits, the clip
            // height is negative, so the offset becomes 0 and the no-clip path runs.
            var clipHeight = sequenceVisualTotalHeight - visualRequestedHeight;
            var usingScrollerVerticalOffset = Math.Max(0, Math.Min(scrollerVerticalOffset, clipHeight));
            if (sequenceVisualTotalHeight <= visualRequestedHeight)
                ArrangeNodeNoClip(ref sequence, ref desendants, finalSize, tickAreaHeight, usingScrollerVerticalOffset, scrollerVerticalWidth, scrollerHorizontalHeight, informationAreaWidth, nodeMargin, nodeHeight, rangeData);
            else
                ArrangeNodeWithClip(ref sequence, ref desendants, finalSize, sequenceVisualTotalHeight, visualRequestedHeight, tickAreaHeight, usingScrollerVerticalOffset, scrollerVerticalWidth, scrollerHorizontalHeight, informationAreaWidth, nodeMargin, nodeHeight, rangeData);

            // Runs after arranging, for every top-level and child control, including hidden ones.
            foreach (var node in _pairs)
            {
                node.Control.Width = informationAreaWidth;
                foreach (var child in node.Children)
                {
                    child.Control.Width = informationAreaWidth;
                }
            }
        }

        /// <summary>
        /// 总序列中包括的可视效果数目
        /// </summary>
        /// <param name="sequence"></param>
        /// <returns></returns>
        private int GetSequenceVisualCount(ref XSequence sequence)
        {
            // Counts one row per top-level node plus the children of expanded groups. Example: an
            // effect, an expanded group of 3 and a collapsed group of 2 give 1+(1+3)+1=6.
            var result = 0;
            var nodeCount = sequence.Nodes.Count;
            for (int index = 0; index < nodeCount; index++)
            {
                result++;
                var node = sequence.Nodes[index];
                if (node is XGroup)
                {
                    var group = (XGroup)node;
                    if (group.IsExtend)
                    {
                        result += group.Children.Count;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取整个序列的可视总高度
        /// </summary>
        /// <param name="sequence"></param>
        /// <param name="nodeMargin"></param>
        /// <param name="nodeHeight"></param>
        /// <returns></returns>
        private double GetSequenceVisualTotalHeight(ref XSequence sequence, double nodeMargin, double nodeHeight)
        {
            // Each top-level node is one row tall, and an expanded group adds a margin plus a row
            // per child. Margins between top-level nodes are added once at the end. Example with
            // height 20 and margin 6: an effect (20) plus an expanded group of 3 (20+3*26=98)
            // gives 118+1*6=124. That equals the bottom of the fifth row at 4*26+20, matching the
            // row layout. An empty sequence gives 0.
            double result = 0;
            var nodeCount = sequence.Nodes.Count;
            for (int index = 0; index < nodeCount; index++)
            {
                double currentNodeHeight = nodeHeight;
                var node = sequence.Nodes[index];
                if (node is XGroup)
                {
                    var group = (XGroup)node;
                    if (group.IsExtend)
                    {
                        currentNodeHeight = nodeHeight + group.Children.Count * (nodeMargin + nodeHeight);
                    }
                }
                result += currentNodeHeight;
            }
            result += Math.Max(0, nodeCount - 1) * nodeMargin;
            return result;
        }

        /// <summary>
        /// 获取可视节点起始下标
        /// </summary>
        /// <param name="scrollerVerticalOffset"></param>
        /// <param name="nodeMargin"></param>
        /// <param name="nodeHeight"></param>
        /// <returns></returns>
        private int GetScrollerFirstIndex(double scrollerVerticalOffset, double nodeMargin, double nodeHeight)
        {
            // Example: an offset of 60 with rows of 20+6 gives floor(60/26)=2; a negative offset
            // gives 0.
            double oneNodeHeight = nodeMargin + nodeHeight;
            return (int)Math.Floor(Math.Max(0, scrollerVerticalOffset / oneNodeHeight));
        }

        /// <summary>
        /// 获取可视节点终止下标
        /// </summary>
        /// <param name="scrollerVerticalOffset"></param>
        /// <param name="viewportHeight"></param>
        /// <param name="nodeMargin"></param>
        /// <param name="nodeHeight"></param>
        /// <returns></returns>
        private int GetScrollerLastIndex(double scrollerVerticalOffset, double viewportHeight, double nodeMargin, double nodeHeight)
        {
            // Example: offset 60 and viewport 200 give floor(260/26)=10. The result is not bounded
            // by the actual row count, so a caller indexing rows must clamp it.
            double oneNodeHeight = nodeMargin + nodeHeight;
            return (int)Math.Floor(Math.Max(0, (scrollerVerticalOffset + viewportHeight) / oneNodeHeight));
        }

        private void ArrangeNodeNoClip(ref XSequence sequence, ref XNodePair[] desendants, Size finalSize, double tickAreaHeight, double scrollerVerticalOffset, double scrollerVerticalWidth, double scrollerHorizontalHeight, double informationAreaWidth, double nodeMargin, double nodeHeight, TimeRangeData rangeData)
        {
            // The position in the flattened array is the row index, so GetDesendants' order alone
            // decides each row's vertical placement.
            var count = desendants.Length;
            for (int index = 0; index < count; index++)
            {
                var nodePair = desendants[index];
                ArrangeNodeItemNoClip(index, ref nodePair, finalSize, tickAreaHeight, scrollerVerticalOffset, scrollerVerticalWidth, scrollerHorizontalHeight, informationAreaWidth, nodeMargin, nodeHeight, rangeData);
            }
        }

        private void ArrangeNodeItemNoClip(int index, ref XNodePair pair, Size finalSize, double tickAreaHeight, double scrollerVerticalOffset, double scrollerVerticalWidth, double scrollerHorizontalHeight, double informationAreaWidth, double nodeMargin, double nodeHeight, TimeRangeData rangeData)
        {
            ArrangeNodeEffectNoClip(index, ref pair, finalSize, tickAreaHeight, scrollerVerticalOffset, scrollerVerticalWidth, scrollerHorizontalHeight, informationAreaWidth, nodeMargin, nodeHeight, rangeData);
        }

        private void ArrangeNodeEffectNoClip(int index, ref XNodePair pair, Size finalSize, double tickAreaHeight, double scrollerVerticalOffset, double scrollerVerticalWidth, double scrollerHorizontalHeight, double informationAreaWidth, double nodeMargin, double nodeHeight, TimeRangeData rangeData)
        {
            // GetTickAreaWidth derives the width of the time axis from the panel width, the
            // information column and the vertical scroller; start times and durations are scaled
            // into it.
            var tickRange = GetTickAreaWidth(finalSize.Width, informationAreaWidth, scrollerVerticalWidth);
            var effectData = pair.Node.GetTimeRangeData();

            double oneNodeHeight = nodeMargin + nodeHeight;
            // Example: with the defaults, row 3 lands at 3*(6+20)+60=138.
            double fixedYPos = index * oneNodeHeight + tickAreaHeight;
            double fixedXPos = 0;

            var control = pair.Control;
            var track = pair.Track;
            // The track starts right of the information column, offset by where the effect's start
            // falls within the visible time window.
            var trackXPos = informationAreaWidth + GetTickPos(effectData.Start, rangeData, tickRange);
            var trackWidth = GetTickWidth(effectData, rangeData, tickRange);

            Visibility trackVisibility = Visibility.Visible;
            // Three cases: a track wholly outside the view window is hidden without a clip, one
            // partly inside is clipped to its visible rectangle, and one wholly inside has any
            // earlier clip removed.
            if (IsTrackClipped(effectData, rangeData))
            {
                if (IsTrackOutOfClip(effectData, rangeData))
                {
                    track.Clip = null;
                    trackVisibility = Visibility.Hidden;
                }
                else
                {
                    var clipRect = GetTrackClipRect(effectData, rangeData, tickRange, nodeHeight);
                    track.Clip = new RectangleGeometry(clipRect);
                }
            }
            else
            {
                track.Clip = null;
            }

            // In this path every arranged control is made visible and unclipped, which overrides
            // the Hidden set by LoadChild for any pair passed in.
            control.Visibility = Visibility.Visible;
            control.Clip = null;
            track.Visibility = trackVisibility;
            // The floor of 0.1 keeps Rect from getting a zero or negative width, since a negative
            // one throws. Math.Max passes NaN and +Infinity through unchanged (a -Infinity width
            // becomes 0.1), so the two checks below handle those separately.
            informationAreaWidth = Math.Max(0.1, informationAreaWidth);
            trackWidth = Math.Max(0.1, trackWidth);
            // An infinite or NaN width falls back to the whole panel width, because such a value
            // would be rejected as an element Width or arranged to an unusable size.
            if (double.IsInfinity(trackWidth))
            {
                trackWidth = finalSize.Width;
            }
            if (double.IsNaN(trackWidth))
            {
                trackWidth = finalSize.Width;
            }

            // The track's Width is set to the same value it is arranged with, so its measured and
            // arranged sizes agree.
            track.Width = trackWidth;
            control.Arrange(new Rect(fixedXPos, fixedYPos, informationAreaWidth, nodeHeight));
            track.Arrange(new Rect(trackXPos, fixedYPos, trackWidth, nodeHeight));
        }
    }
}
