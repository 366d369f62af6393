/*
 * Lets the user pick slide-object rectangles over a window. LoadRectInfos supplies the rectangles
 * and their display names, then OnSIDLoaded converts them to physical pixels and builds three
 * overlay shapes per rectangle, after which mouse and key input decide which indices are selected.
 * In default mode a brush circle follows the pointer, a click takes the focused candidate from a
 * popup list, a drag box marks the rectangles inside it, and releasing the left button closes the
 * dialog. In continual mode, entered by the Left Ctrl sequence or by holding Left Ctrl at load,
 * each click or drag toggles indices in an accumulated list until Space, Enter or the confirm
 * button closes the dialog. A toggle switches to a filter state where layer, width and height
 * sliders narrow which rectangles take part, and results are read back through
 * SelectedIndexsDefault, SelectedIndexsContinual and IgnoreIndexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using IxtaVan.Core;
using IxtaVan.Core.Interfaces;
using IxtaVan.Core.Model;
using IxtaVan.Core.PPTNative;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.Extensions;
using IxtaVan.Desktop.Helper;
using TorriTro.OneScreen;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.Timeline;
using IxtaVan.Desktop.UserControls.Mask;
using Gestures.Drag;
using Input.KeySequence;
using MonitorSupport;
using SliderMask = IxtaVan.Desktop.UserControls.Mask.AdvanceRectangleSelectionPowerPointMask;

namespace IxtaVan.Desktop.UI.Mask;

/// <summary>
/// Three shapes are kept per rectangle index: an outline in _visualElements, a translucent fill in
/// _visualElements2 shown under a drag box, and a stroke-only highlight in _visualElements3 whose
/// brush marks hover, focus and earlier picks. Every list and array here shares the same index.
/// </summary>
public class AdvanceRectangleSelectionPowerPointMask : RectangleSelectionPowerPointMask, IOnClosed
{
    /// <summary>
    /// 有些游标太大了，因此在检测的时候直接忽略
    /// </summary>
    private readonly HashSet<int> _ignoreIndexesDefaultMode;
    /// <summary>
    /// 本次选择的过程中忽略了的
    /// </summary>
    private readonly HashSet<int> _ignoreIndexesContinualMode;
    /// <summary>
    /// Used only as a flag. A right click during a drag cancels it, which hides the drag border,
    /// stops box selection and keeps the button release from closing the dialog. Each left press
    /// replaces it with a fresh source.
    /// </summary>
    private CancellationTokenSource _cancelSelectionCTS;

    /// <summary>
    /// 上次使用鼠标进行操作的位置
    /// </summary>
    private readonly DragDetector _mousePosition;

    /// <summary>
    /// 用于监听按键的类，支持响应组合键
    /// </summary>
    private KeySequenceDetector _keyboardBinding;

    /// <summary>
    /// 当前菜单中候选游标的数量
    /// </summary>
    private int _count;

    /// <summary>
    /// 上次显示菜单时候选集合的标志（用来避免重复刷新菜单）
    /// </summary>
    private int _primaryItemCount;

    /// <summary>
    /// 上次显示菜单时的候选集合
    /// </summary>
    private List<int> _primaryItems = new List<int>();

    /// <summary>
    /// 当前转到的item标志
    /// </summary>
    private int _currentItem;

    /// <summary>
    /// Pending picks of the current gesture, replaced on every pointer update. In continual mode it
    /// holds just the focused candidate (empty when there is none) or the drag-box hits, and a
    /// left-button release folds it into _selectedIndexsContinual.
    /// </summary>
    private List<int> _selectedIndexsDefault;
    /// <summary>
    /// Accumulated continual-mode picks in the order they were first toggled on. It is rebuilt by
    /// ListMergeXor on each release and can be seeded from outside through
    /// InitSelectedIndexsContinual.
    /// </summary>
    private List<int> _selectedIndexsContinual;

    /// <summary>
    /// OnSIDLoaded stores the smallest width here, the smallest height in _startWidthIndex, and the
    /// largest width and height in the two end fields. IsInternalLayers uses them to map each size
    /// onto a 0 to 1 ratio.
    /// </summary>
    private float _startLayerIndex;
    private float _endWidthIndex;
    private float _startWidthIndex;
    private float _endHeightIndex;

    private RectangleSelectionTriggerModeEnum _triggerMode;
    private EditModeEnum _editMode;
    /// <summary>
    /// Set by every click-path branch to record which key combination was held during the last
    /// pointer update; it is only readable from outside.
    /// </summary>
    private ClickSelectionEnum _clickSelectionMode;

    /// <summary>
    /// Display names, parallel to the rectangle array and looked up by rectangle index when the
    /// popup list is filled.
    /// </summary>
    private string[] _names;

    /// <summary>
    /// Built in OnSIDLoaded with one entry per rectangle: the outline here, the white fill at alpha
    /// 100 of 255 in the second list, and the stroke highlight in the third.
    /// </summary>
    private List<FrameworkElement> _visualElements;
    private List<FrameworkElement> _visualElements2;
    private List<FrameworkElement> _visualElements3;

    /// <summary>
    /// Popup list of candidates under the pointer; the mouse wheel moves its selected entry.
    /// </summary>
    private AdvanceRectangleSelectionPowerPointContextMenu _contextMenu;
    /// <summary>
    /// Hosts the filter toggle, the three range sliders and the confirm button.
    /// </summary>
    private SliderMask _silderMask;

    /// <summary>
    /// Favorite is used on the Ctrl paths, colorful on the Shift range path, hover on plain clicks
    /// and for earlier continual picks, and error red for the focused continual candidate.
    /// </summary>
    private SolidColorBrush _favoriteBrush;
    private SolidColorBrush _colorfulBrush;
    private SolidColorBrush _hoverBrush;
    private SolidColorBrush _errorBrush;

    /// <summary>
    /// Obtained in OnSIDLoaded from the monitor info and the presentation's application; it
    /// converts each rectangle to physical pixels.
    /// </summary>
    private SessionMaskConnector _varSession;

    /// <summary>The selectable shapes' rectangles (physical after OnSIDLoaded) and their bounds.</summary>
    private RectInfo[] _rectInfos;
    private RectInfo[] _currentRect;

    /// <summary>
    /// Brush circle radius, kept in shared temporary data so it carries over to the next mask.
    /// Shift plus the wheel changes it in steps of 10 within 20 to 300.
    /// </summary>
    private float RadiusVisual
    {
        get { return AnImDomain.Instance.TempData.RectSelectionMaskVisualRadius; }
        set { AnImDomain.Instance.TempData.RectSelectionMaskVisualRadius = value; }
    }

    /// <summary>
    /// Horizontal gap between the pointer and the popup list, also kept in shared temporary data.
    /// </summary>
    private float ContextMenuOffset
    {
        get { return AnImDomain.Instance.TempData.RectSelectionMaskVisualContextMenuOffset; }
        set { AnImDomain.Instance.TempData.RectSelectionMaskVisualContextMenuOffset = value; }
    }

    /// <summary>
    /// Set to Rect whenever the brush path runs and to Click on the click paths, so it reflects the
    /// kind of the last pointer update.
    /// </summary>
    public RectangleSelectionTriggerModeEnum TriggerMode
    {
        get { return _triggerMode; }
        set
        {
            _triggerMode = value;
        }
    }

    /// <summary>
    /// 编辑模式相关
    /// </summary>
    public enum EditModeEnum
    {
        DefaultMode,
        ContinualMode
    }

    /// <summary>
    /// 是否处于连续点击模式
    /// </summary>
    public EditModeEnum EditMode
    {
        get { return _editMode; }
        // The public setter only writes the field. The slider mask's IsContinualMode and the
        // border style change only when DoubleShiftTriggerContinualMode switches the mode.
        set
        {
            _editMode = value;
        }
    }

    /// <summary>
    /// 单击鼠标的操作类型相关（选择 取消选择）
    /// </summary>
    public ClickSelectionEnum ClickSelectionMode
    {
        get { return _clickSelectionMode; }
        private set
        {
            _clickSelectionMode = value;
        }
    }

    /// <summary>
    /// 返回选择的index列表
    /// </summary>
    public IEnumerable<int> SelectedIndexsDefault
    {
        // Returns the current list object. The field is reassigned on most pointer updates, so a
        // reference taken earlier may not show later picks.
        get { return _selectedIndexsDefault; }
    }

    /// <summary>
    /// 返回选择的index列表
    /// </summary>
    public IEnumerable<int> SelectedIndexsContinual
    {
        get { return _selectedIndexsContinual; }
    }

    /// <summary>
    /// Indices that failed the layer, width or height filters when the toggle was last unchecked.
    /// </summary>
    public IEnumerable<int> IgnoreIndexes
    {
        get { return _ignoreIndexesContinualMode; }
    }

    /// <summary>
    /// Position within the popup list, not a rectangle index.
    /// </summary>
    public int SelectedItem
    {
        get
        {
            return _currentItem;
        }
    }

    public AdvanceRectangleSelectionPowerPointMask()
    {
        // Holds indices whose rectangle area exceeds 960 by 540 physical pixels; it is filled in
        // OnSIDLoaded and shrinks when the brush frees an oversized rectangle.
        _ignoreIndexesDefaultMode = new HashSet<int>();
        // Holds indices outside the filter ranges and is rebuilt whenever the filter toggle is
        // unchecked. Every selection path leaves these indices out.
        _ignoreIndexesContinualMode = new HashSet<int>();
        _cancelSelectionCTS = new CancellationTokenSource();
        _mousePosition = new DragDetector();
        // Registers a two-press Left Ctrl sequence. OnKeyUpFromWindow feeds key releases to it,
        // and the handler added below switches to continual mode.
        _keyboardBinding = new KeySequenceDetector(new[] { Key.LeftCtrl, Key.LeftCtrl });
        _currentItem = 0;
        _selectedIndexsDefault = new List<int>();
        _selectedIndexsContinual = new List<int>();
        _clickSelectionMode = ClickSelectionEnum.RegularMode;
        _visualElements = new List<FrameworkElement>();
        _visualElements2 = new List<FrameworkElement>();
        _visualElements3 = new List<FrameworkElement>();
        // 把圆的动态半径同步成配置文件的值
        RadiusVisual = RadiusVisual;
        AllowOtherCommand = true;
        _favoriteBrush = SolidColorBrushHelper.FromHex("#F9C150");
        _colorfulBrush = SolidColorBrushHelper.FromHex("#43E846");
        _hoverBrush = SolidColorBrushHelper.FromHex("#F49E71");
        _errorBrush = Brushes.Red;

        // 初始化附加面板
        _contextMenu = new AdvanceRectangleSelectionPowerPointContextMenu
        {
            Margin = new Thickness(17, 15, 0, 0),
            Width = 100,
            Height = 150,
            Visibility = Visibility.Hidden,
            IsHitTestVisible = false
        };
        // The list stays hidden and never hit-testable until ShowContextMenu, so it does not take
        // mouse input away from the mask.
        Children.Add(_contextMenu);
        _silderMask = new SliderMask();
        Children.Add(_silderMask);
        _silderMask.PART_ToggleButton.Checked += PART_ToggleButton_Checked;
        _silderMask.PART_ToggleButton.Unchecked += PART_ToggleButton_Unchecked;
        _silderMask.PART_LevelDuoSlider.OnValueChanged += PART_Slider_ValueChanged;
        _silderMask.PART_WidthDuoSlider.OnValueChanged += PART_Slider_ValueChanged;
        _silderMask.PART_HeightDuoSlider.OnValueChanged += PART_Slider_ValueChanged;
        _silderMask.PART_ConfirmButton.Click += PART_ConfirmButton_Click;
        _keyboardBinding.AddMatchedHandler(DoubleShiftTriggerContinualMode);
        Loaded += AdvanceRectangleSelectionPowerPointMask_Loaded;
        // 从临时数据恢复宽高筛选范围
        var widthDuo = _silderMask.PART_WidthDuoSlider;
        // Restores the saved width and height ranges. The layer slider is not restored here.
        var heightDuo = _silderMask.PART_HeightDuoSlider;
        heightDuo.StartPoint = AnImDomain.Instance.TempData.RectSelectionMaskFilterMinHeight;
        heightDuo.EndPoint = AnImDomain.Instance.TempData.RectSelectionMaskFilterMaxHeight;
        widthDuo.StartPoint = AnImDomain.Instance.TempData.RectSelectionMaskFilterMinWidth;
        widthDuo.EndPoint = AnImDomain.Instance.TempData.RectSelectionMaskFilterMaxWidth;
    }

    private void AdvanceRectangleSelectionPowerPointMask_Loaded(object sender, RoutedEventArgs e)
    {

        // Stretches the slider mask over the whole overlay once the real size is known.
        _silderMask.Width = ActualWidth;
        _silderMask.Height = ActualHeight;
        _silderMask.Arrange(new Rect(0, 0, ActualWidth, ActualHeight));

        // The selection border is made inert so it never intercepts the presses and releases that
        // the mask itself handles.
        _selectionBorder.IsHitTestVisible = false;
        _selectionBorder.IsEnabled = false;

        // 按住Ctrl打开时直接进入连续点击模式
        if (Keyboard.IsKeyDown(Key.LeftCtrl))
        {
            DoubleShiftTriggerContinualMode(null, null);
        }
    }

    private void PART_ConfirmButton_Click(object sender, RoutedEventArgs e)
    {
        WindowService.CloseDialog(this, true);
    }

    /// <summary>
    /// Converts each slider pair to fractions of its Duration; for example a StartPoint of 25 with
    /// Duration 100 gives 0.25. The double casts make the divisions floating point.
    /// </summary>
    private void PART_Slider_ValueChanged(object sender, EventArgs e)
    {
        var duo = _silderMask.PART_LevelDuoSlider;
        var widthDuo = _silderMask.PART_WidthDuoSlider;
        var heightDuo = _silderMask.PART_HeightDuoSlider;

        ApplyFilters((double)duo.StartPoint / duo.Duration, (double)duo.EndPoint / duo.Duration,
            (double)widthDuo.StartPoint / widthDuo.Duration, (double)widthDuo.EndPoint / widthDuo.Duration,
            (double)heightDuo.StartPoint / heightDuo.Duration, (double)heightDuo.EndPoint / heightDuo.Duration
        );
    }

    private void PART_ToggleButton_Checked(object sender, RoutedEventArgs e)
    {
        // Entering the filter state re-applies the filters, so the outlines show which rectangles
        // currently pass.
        PART_Slider_ValueChanged(null, null);
    }

    private void PART_ToggleButton_Unchecked(object sender, RoutedEventArgs e)
    {
        var duo = _silderMask.PART_LevelDuoSlider;
        var widthDuo = _silderMask.PART_WidthDuoSlider;
        var heightDuo = _silderMask.PART_HeightDuoSlider;
        // On leaving the filter state, every index that fails the current filters goes into the
        // continual ignore set and all outlines are hidden again. GetMatchedIndexes is lazy, so
        // each Contains call re-runs the filter from the start.
        var indexes = GetMatchedIndexes(_rectInfos,
            (double)duo.StartPoint / duo.Duration, (double)duo.EndPoint / duo.Duration,
            (double)widthDuo.StartPoint / widthDuo.Duration, (double)widthDuo.EndPoint / widthDuo.Duration,
            (double)heightDuo.StartPoint / heightDuo.Duration, (double)heightDuo.EndPoint / heightDuo.Duration
        );
        _ignoreIndexesContinualMode.Clear();
        for (var i = 0; i < _visualElements.Count; i++)
        {
            _visualElements[i].Visibility = Visibility.Hidden;
            if (indexes.Contains(i))
            {
                continue;
            }
            _ignoreIndexesContinualMode.Add(i);
        }

        // Only the width and height ranges are persisted, matching what the constructor restores.
        AnImDomain.Instance.TempData.RectSelectionMaskFilterMinHeight = heightDuo.StartPoint;
        AnImDomain.Instance.TempData.RectSelectionMaskFilterMaxHeight = heightDuo.EndPoint;
        AnImDomain.Instance.TempData.RectSelectionMaskFilterMinWidth = widthDuo.StartPoint;
        AnImDomain.Instance.TempData.RectSelectionMaskFilterMaxWidth = widthDuo.EndPoint;
    }

    /// <summary>
    /// 双击ctrl会触发此函数
    /// </summary>
    private void DoubleShiftTriggerContinualMode(object sender, EventArgs e)
    {
        // The switch goes one way only; a repeated match while already in continual mode does
        // nothing.
        if (EditMode == EditModeEnum.ContinualMode)
        {
            return;
        }
        // 双击ctrl开启连续模式
        EditMode = EditModeEnum.ContinualMode;
        // Tells the slider mask about the mode, and the border style is reset to regular.
        _silderMask.IsContinualMode = true;

        SetBorderStyle(RectangleSelectionEnum.RegularMode);
    }

    /// <summary>
    /// Maps indices so that, with n rectangles, 0 to n-1 are outlines, n is the selection border,
    /// then come n fills, n highlights, the popup list and finally the slider mask. For example
    /// with n = 3, index 4 gives fill 0, 10 gives the list and 11 gives the slider mask. Higher
    /// indices draw on top, so the list and the sliders sit above every shape.
    /// </summary>
    protected override Visual GetVisualChild(int index)
    {
        if (index == _visualElements.Count)
        {
            return _selectionBorder;
        }
        if (index < _visualElements.Count)
        {
            return _visualElements[index];
        }
        if (index < _visualElements.Count + _visualElements2.Count + 1)
        {
            return _visualElements2[index - 1 - _visualElements.Count];
        }
        if (index < _visualElements.Count + _visualElements2.Count + _visualElements3.Count + 1)
        {
            return _visualElements3[index - 1 - _visualElements.Count - _visualElements2.Count];
        }
        if (index == _visualElements.Count + _visualElements2.Count + _visualElements3.Count + 1)
        {
            return _contextMenu;
        }
        if (index == _visualElements.Count + _visualElements2.Count + _visualElements3.Count + 2)
        {
            return _silderMask;
        }
        return base.GetVisualChild(0);
    }

    /// <summary>
    /// Needs LoadRectInfos first, since it reads _rectInfos and writes into _currentRect by the
    /// same index. It returns without building shapes when the rectangles, the monitor info or the
    /// session are missing.
    /// </summary>
    public override void OnSIDLoaded()
    {
        base.OnSIDLoaded();
        if (_rectInfos == null)
        {
            return;
        }
        if (_monitorInfo == null)
        {
            return;
        }
        // The session is captured inside the macro callback; if the callback leaves it null, the
        // method stops there.
        Visitor.RunMacroForPresentation((macro =>
        {
            _varSession = MonitorExtensionMethods.ToSessionMask(_monitorInfo, macro.Application);
        }));
        if (_varSession == null)
        {
            return;
        }
        // 先同步物理像素
        for (var i = 0; i < _rectInfos.Length; i++)
        {
            var rectInfo = _rectInfos[i];
            // Each rectangle is replaced in place by its physical-pixel version, so every later
            // hit test, filter and shape uses those units.
            rectInfo = _varSession.TranslateToPhysicR(rectInfo);
            _rectInfos[i] = rectInfo;

            // The area limit is 960 × 540 = 518,400. For example, a 1000 by 600 rectangle
            // (600,000) starts out ignored by the brush.
            const int outAreaPhysicPixel = 960 * 540;
            if (rectInfo.Width * rectInfo.Height > outAreaPhysicPixel)
            { // 超出面积的对象，筛除掉
                _ignoreIndexesDefaultMode.Add(i);
            }

            var visual = CreateRectangle(rectInfo);
            Children.Add(visual);
            _visualElements.Add(visual);
            var bounds = rectInfo.GetBounds();
            // _currentRect receives the GetBounds result, which the drag-box test uses in place of
            // the rectangle itself.
            _currentRect[i] = bounds;

            var cur2 = CreateRectangle(rectInfo);
            cur2.Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(100, 255, 255, 255));
            Children.Add(cur2);
            _visualElements2.Add(cur2);

            var cur3 = CreateRectangle(rectInfo);
            // The highlight shape is Visible but has no stroke and no fill, so nothing shows until
            // a brush is assigned to it.
            cur3.Stroke = null;
            cur3.Visibility = Visibility.Visible;
            cur3.StrokeThickness = 2;
            Children.Add(cur3);
            _visualElements3.Add(cur3);
        }

        // With an empty array the four size fields keep their earlier values (zero on first load).
        // IsInternalLayers then skips the width and height tests, because the ends equal the
        // starts.
        if (_rectInfos != null && _rectInfos.Length != 0)
        {
            _startLayerIndex = _rectInfos.Min(r => r.Width);
            _startWidthIndex = _rectInfos.Min(r => r.Height);
            _endWidthIndex = _rectInfos.Max(r => r.Width);
            _endHeightIndex = _rectInfos.Max(r => r.Height);
        }

        // Builds the initial ignore set from the restored filter ranges and hides all outlines.
        PART_ToggleButton_Unchecked(null, null);
    }

    public override void OnKeyDownFromWindow(Key key)
    {
        // Modifier keys change the border style only in default mode; continual mode ignores key
        // presses here.
        if (EditMode == EditModeEnum.DefaultMode)
        {
            if (key == Key.LeftShift)
            {
                SelectionMode = RectangleSelectionEnum.AdditionMode;
                SetBorderStyle(SelectionMode);
            }
            if (key == Key.LeftCtrl)
            {
                SelectionMode = RectangleSelectionEnum.ReverseMode;
                SetBorderStyle(SelectionMode);
            }
            // WPF reports Alt presses as Key.System, so this branch sets delete mode while Alt is
            // held.
            if (key == Key.System)
            {
                SelectionMode = RectangleSelectionEnum.DeleteMode;
                SetBorderStyle(SelectionMode);
            }
            // A synthetic move event reruns OnMouseMove at the current pointer position, so the
            // highlights and the popup reflect the new modifier at once.
            if (key == Key.LeftCtrl || key == Key.LeftShift || key == Key.LeftAlt)
            {
                // 这里做移动，用来触发hover效果显示右键菜单
                OnMouseMove(new MouseEventArgs(Mouse.PrimaryDevice, (int)DateTime.Now.Ticks));
            }
        }
    }

    public override void OnKeyUpFromWindow(Key key)
    {
        // Releases, not presses, are fed to the sequence detector, so the Ctrl, Ctrl sequence is
        // matched against key releases.
        _keyboardBinding.Press(key);
        base.OnKeyUpFromWindow(key);
        if (key == Key.LeftCtrl || key == Key.LeftShift || key == Key.LeftAlt)
        {
            // 这里做移动，用来触发hover效果显示右键菜单
            OnMouseMove(new MouseEventArgs(Mouse.PrimaryDevice, (int)DateTime.Now.Ticks));
        }
        // Space or Enter confirms only in continual mode; in default mode, releasing the left
        // button confirms.
        if (EditMode == EditModeEnum.ContinualMode)
        {
            if (key == Key.Space || key == Key.Return)
            {
                WindowService.CloseDialog(this, true);
            }
        }
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var result = base.ArrangeOverride(finalSize);
        // The border spans _startPoint to _endPoint only while a press is live and not cancelled.
        // Otherwise it is hidden and parked at (-10,-10) with size 5, off the visible area.
        if (IsPressed && !_cancelSelectionCTS.IsCancellationRequested)
        {
            _selectionBorder.Visibility = Visibility.Visible;
            _selectionBorder.Arrange(new Rect(_startPoint, _endPoint));
        }
        else
        {
            _selectionBorder.Visibility = Visibility.Hidden;
            _selectionBorder.Arrange(new Rect(-10, -10, 5, 5));
        }
        return result;
    }

    /// <summary>
    /// 弹起，根据情况判定是否关闭
    /// </summary>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        // In the filter state, clicks are swallowed so the sliders alone drive the outlines.
        if (IsRegularMode())
        {
            e.Handled = true;
            return;
        }
        if (EditMode == EditModeEnum.DefaultMode)
        {
            // Resets the drag detector at the press point before the dialog closes.
            _mousePosition.Begin(_startPoint);
            InvalidateArrange();
            if (!_cancelSelectionCTS.IsCancellationRequested)
            { // 只有没有取消的时候才能够被关闭
                WindowService.CloseDialog(this, true);
            }
        }
        else if (EditMode == EditModeEnum.ContinualMode)
        {
            // Continual release: the drag fills are hidden and the pending picks are XOR-merged
            // into the accumulated list, so clicking a picked rectangle again removes it. A move
            // refresh then redraws the highlights.
            for (var i = 0; i < _currentRect.Length; i++)
            {
                _visualElements2[i].Visibility = Visibility.Hidden;
            }
            if (!_cancelSelectionCTS.IsCancellationRequested)
                _selectedIndexsContinual = ListMergeXor(_selectedIndexsContinual, _selectedIndexsDefault);
            _selectedIndexsDefault.Clear();
            OnMouseMove(e);
        }
        InvalidateArrange();
        ReleaseMouseCapture();
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        if (IsRegularMode())
        {
            e.Handled = true;
            return;
        }
        // A new source per press clears any earlier cancel. Start and end are both set to the
        // press point, so the border starts at zero size.
        _cancelSelectionCTS?.Dispose();
        _cancelSelectionCTS = new CancellationTokenSource();
        _startPoint = e.GetPosition(this);
        _mousePosition.Begin(_startPoint);
        _endPoint = e.GetPosition(this);
        // Capture keeps move and release events coming even when the pointer leaves the overlay
        // during a drag.
        CaptureMouse();
        InvalidateArrange();
    }

    protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
    {
        if (IsRegularMode())
        {
            // In the filter state, a right click unchecks the toggle, which runs
            // PART_ToggleButton_Unchecked and rebuilds the ignore set.
            _silderMask.PART_ToggleButton.IsChecked = false;
            e.Handled = true;
            return;
        }
        // A right click while the left button is still down aborts the current drag instead of
        // finishing it.
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            CancelRectSelection();
            e.Handled = true;
            return;
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (IsRegularMode())
        {
            return;
        }
        // The list is hidden on every move and shown again only by the paths that call
        // ShowContextMenu, so it disappears during brush drags.
        _contextMenu.Visibility = Visibility.Hidden;
        base.OnMouseMove(e);
        if (_rectInfos == null)
        {
            return;
        }

        var position = e.GetPosition(this);
        // The drag detector is fed only while the left button is down; its IsMousePressed result
        // picks the brush path or the click path.
        if (Mouse.LeftButton == MouseButtonState.Pressed)
            _mousePosition.Move(position);
        var isPressed = _mousePosition.IsMousePressed();
        if (isPressed)
        {
            DrawPaintBrush(position);
            SelectRectByBubble(position);
        }
        else
        {
            SelectRectByPosition(position);
        }
    }

    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {
        base.OnMouseWheel(e);

        // The wheel delta is reduced to its sign times 10; for example 120 becomes 10 and -240
        // becomes -10.
        var step = e.Delta;
        if (step == 0) step = 0;
        else step = step / Math.Abs(step) * 10;
        if (Keyboard.IsKeyDown(Key.LeftShift))
        {
            // With Shift held, the radius changes by 10 and is clamped to 20 to 300, so 295 plus
            // 10 stays 300.
            RadiusVisual = Math.Min(300, Math.Max(RadiusVisual + step, 20));
        }
        else
        {
            // Other wheel turns move the focus by one entry, and a positive delta lowers
            // _currentItem. With _count 5 the value stays within 0 to 4; with no candidates the
            // clamp gives -1.
            if (step != 0)
                step = step / Math.Abs(step);
            _currentItem -= step;
            _currentItem = Math.Min(_count - 1, Math.Max(_currentItem, 0));
            _contextMenu.PART_ItemsControl.SelectedIndex = _currentItem;
            _contextMenu.PART_ItemsControl.ScrollIntoView(_contextMenu.PART_ItemsControl.SelectedItem);
        }

        // Reruns the hover logic so the highlighted rectangle follows the new focus or radius.
        OnMouseMove(e);

    }

    private void DrawPaintBrush(Point position)
    {
        // The returned indices are discarded; only the outline visibility set by the selection
        // pass matters here.
        TriggerMode = RectangleSelectionTriggerModeEnum.Rect;
        if (EditMode == EditModeEnum.DefaultMode)
            SelectRectsAsDefaultMode(position);
        else if (EditMode == EditModeEnum.ContinualMode) // 连续模式
            SelectRectsAsContinualMode(position);
    }

    /// <summary>
    /// Brush pass: it shows the outline of every rectangle the circle hits and returns those
    /// indices in ascending order, leaving out filtered and oversized ones. All stroke highlights
    /// are cleared, so callers apply their own brushes afterwards.
    /// </summary>
    private IEnumerable<int> SelectRectsAsDefaultMode(Point position)
    {
        var matchIndexes = new List<int>();
        if (_rectInfos != null)
        {

            for (var i = 0; i < _rectInfos.Length; i++)
            {
                var rectInfo = _rectInfos[i];
                var isSelect = RectInfoHelper.IsRectInfoAndCircleIntersect2(rectInfo, position, RadiusVisual);
                var isIgnored = _ignoreIndexesDefaultMode.Contains(i) && _ignoreIndexesDefaultMode.Any(); //排出游标太大的本来就让他生效的
                if (isIgnored && isSelect)
                {
                    // 如果遇到太大的游标，但是鼠标指针半径太小无法产生碰撞时。就可以让他生效
                    var isOutOfRect = RectInfoHelper.IsRectInfoAndCircleIntersectButNotContain(rectInfo, position, RadiusVisual);
                    if (isOutOfRect)
                    {
                        // The removal is permanent for this mask, so later passes no longer treat
                        // this rectangle as oversized.
                        _ignoreIndexesDefaultMode.Remove(i);
                        isIgnored = false;
                    }
                }

                isIgnored |= _ignoreIndexesContinualMode.Contains(i); // 一次性选择的时候要排除非连续模式的
                if (isIgnored)
                {
                    _visualElements[i].Visibility = Visibility.Hidden;
                }
                else
                {
                    _visualElements[i].Visibility = isSelect ? Visibility.Visible : Visibility.Hidden;
                    if (isSelect)
                        matchIndexes.Add(i);
                }

                SetVisualElement3Brush(_visualElements3[i], null);
            }
        }
        return matchIndexes;
    }

    /// <summary>
    /// 把新增的  和重复点击的 区分开（xor操作）
    /// 把_selectedIndexsContinual和selectedIndexsDefault里面的数异或一下（不要来自同一个）
    /// 合并起来作为，连续选择的保存结果
    /// 要求合并后的集合里既没有重复数，顺序又是选择的时序
    /// </summary>
    private List<int> ListMergeXor(IEnumerable<int> selectedIndexsContinual, IEnumerable<int> selectedIndexsDefault)
    {
        // When one input is null, a copy of the other is returned unchanged; when both are null,
        // an empty list is returned.
        if (selectedIndexsContinual == null && selectedIndexsDefault == null) return new List<int>();
        else if (selectedIndexsContinual == null) return new List<int>(selectedIndexsDefault);
        else if (selectedIndexsDefault == null) return new List<int>(selectedIndexsContinual);

        // 获取两个集合
        var setA = new HashSet<int>(selectedIndexsContinual.Distinct());
        var result = new List<int>();
        // Example: accumulated [2,5,7] and pending [5,9]. The symmetric difference is {2,7,9};
        // walking the accumulated list keeps 2 and 7, and walking the pending list adds 9, giving
        // [2,7,9].
        foreach (var item in selectedIndexsDefault.Distinct())
        {
            if (setA.Contains(item))
                setA.Remove(item);
            else
                setA.Add(item);
        }
        // Order comes from the two input lists, not from the set, so earlier picks stay ahead of
        // new ones.
        foreach (var item in selectedIndexsContinual)
        {
            if (setA.Contains(item))
                result.Add(item);
        }
        foreach (var item in selectedIndexsDefault)
        {
            if (setA.Contains(item))
                result.Add(item);
        }
        return result;
    }

    private bool IsRegularMode()
    {
        // A checked toggle means the filter state, where mouse buttons and moves are ignored.
        return _silderMask.PART_ToggleButton.IsChecked == true;
    }

    private IEnumerable<int> SelectRectsAsContinualMode(Point position)
    {
        var matchIndexes = new List<int>();
        if (_rectInfos != null)
        {
            for (var i = 0; i < _rectInfos.Length; i++)
            {
                var rectInfo = _rectInfos[i];
                var isSelect = RectInfoHelper.IsRectInfoAndCircleIntersect2(rectInfo, position, RadiusVisual);
                var isIgnored = _ignoreIndexesDefaultMode.Contains(i) && _ignoreIndexesDefaultMode.Any(); //排出游标太大的本来就让他生效的
                if (isIgnored && isSelect)
                {
                    // 如果遇到太大的游标，但是鼠标指针半径太小无法产生碰撞时。就可以让他生效
                    var isOutOfRect = RectInfoHelper.IsRectInfoAndCircleIntersectButNotContain(rectInfo, position, RadiusVisual);
                    if (isOutOfRect)
                    {
                        _ignoreIndexesDefaultMode.Remove(i);
                        isIgnored = false;
                    }
                }

                isIgnored |= _ignoreIndexesContinualMode.Contains(i); // 一次性选择的时候要排除非连续模式的
                if (isIgnored)
                {
                    _visualElements[i].Visibility = Visibility.Hidden;
                }
                else
                {
                    _visualElements[i].Visibility = isSelect ? Visibility.Visible : Visibility.Hidden;
                    if (isSelect)
                        matchIndexes.Add(i);
                }

                SetVisualElement3Brush(_visualElements3[i], null);
            }
        }

        // During a press, only the earlier picks are dimmed with the hover brush; the popup list
        // and the focus are left as they were.
        if (IsPressed)
        {
            // 没点之前的光标变暗 1/2
            ChangeHoverBrushes(_selectedIndexsContinual, _hoverBrush);
            return matchIndexes;
        }

        // Otherwise it previews a click. Candidates under the pointer fill the popup list, earlier
        // picks get the hover brush and the focused candidate gets red, which wins when both
        // apply. That single index becomes the pending pick that a release toggles.
        var previewIndexes = new List<int>(_selectedIndexsContinual); // 上次编辑的
        var candidateIndexes = CollectRangeIndexWithSelectAsContinualMode(position);
        ClickSelectionMode = ClickSelectionEnum.SingleAdditionMode;
        ShowContextMenu(position, candidateIndexes);
        // -1 stands for no candidate, which matches no highlight.
        var inFocus = candidateIndexes.Any() ? candidateIndexes.ElementAtOrDefault(_currentItem) : -1;
        ChangeBrushes((previewIndexes, _hoverBrush), (new[] { inFocus }, _errorBrush));
        _selectedIndexsDefault = inFocus >= 0 ? new List<int>(new[] { inFocus }) : new List<int>();
        return matchIndexes;
    }

    private void SelectRectByPosition(Point position)
    {
        if (EditMode == EditModeEnum.DefaultMode)
            SelectRectByPositionAsDefaultMode(position);
        else if (EditMode == EditModeEnum.ContinualMode)
            SelectRectByPositionAsContinualMode(position);
    }

    private void SelectRectByPositionAsDefaultMode(Point position)
    {
        TriggerMode = RectangleSelectionTriggerModeEnum.Click;
        List<int> newMatchedIndexs = null;

        // 判断是否ctrl加shift
        if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
        {
            // Both range branches take every rectangle under the brush circle, not only those
            // under the pointer, and they show no popup list.
            newMatchedIndexs = RangeSelectMinWidthAsDefaultMode(position);
            ClickSelectionMode = ClickSelectionEnum.RangeReverseMode;
            ChangeHoverBrushes(newMatchedIndexs, _favoriteBrush);
        }
        else if (Keyboard.IsKeyDown(Key.LeftShift)) // 如果有按键Shift，就把范围内的对象都选中
        {
            newMatchedIndexs = RangeDeselectMinWidthAsDefaultMode(position);
            ClickSelectionMode = ClickSelectionEnum.RangeAdditionMode;
            ChangeHoverBrushes(newMatchedIndexs, _colorfulBrush);
        }
        else if (Keyboard.IsKeyDown(Key.LeftCtrl)) // 如果有按键Ctrl，就反选中
        {
            newMatchedIndexs = CollectRangeIndexWithDeselectAsDefaultMode(position);
            ClickSelectionMode = ClickSelectionEnum.SingleReverseMode;
            ShowContextMenu(position, newMatchedIndexs);
            // The focus is the candidate at the wheel position in the popup list, and only that
            // rectangle is highlighted.
            var inFocus = newMatchedIndexs.Any() ? newMatchedIndexs.ElementAtOrDefault(_currentItem) : -1;
            ChangeHoverBrushes(new[] { inFocus }, _favoriteBrush);
        }
        else // 如果都没有就选中
        {
            newMatchedIndexs = CollectRangeIndexWithSelectAsDefaultMode(position);
            ClickSelectionMode = ClickSelectionEnum.SingleAdditionMode;
            ShowContextMenu(position, newMatchedIndexs);
            var inFocus = newMatchedIndexs.Any() ? newMatchedIndexs.ElementAtOrDefault(_currentItem) : -1;
            ChangeHoverBrushes(new[] { inFocus }, _hoverBrush);
        }
        // The pending picks are exposed through SelectedIndexsDefault when the dialog closes on
        // release.
        _selectedIndexsDefault = newMatchedIndexs;
    }

    private void SelectRectByPositionAsContinualMode(Point position)
    {
        TriggerMode = RectangleSelectionTriggerModeEnum.Click;
        List<int> curSelectedIndex = null;
        var previewIndexes = new List<int>(_selectedIndexsContinual); // 上次编辑的
        // Same as the non-pressed part of SelectRectsAsContinualMode: it lists candidates,
        // highlights earlier picks and the focused one, and makes the focused index the pending
        // pick.
        curSelectedIndex = CollectRangeIndexWithSelectAsContinualMode(position);
        ClickSelectionMode = ClickSelectionEnum.SingleAdditionMode;
        ShowContextMenu(position, curSelectedIndex);
        var inFocus = curSelectedIndex.Any() ? curSelectedIndex.ElementAtOrDefault(_currentItem) : -1;
        ChangeBrushes((previewIndexes, _hoverBrush), (new[] { inFocus }, _errorBrush));
        _selectedIndexsDefault = inFocus >= 0 ? new List<int>(new[] { inFocus }) : new List<int>();
    }

    /// <summary>
    /// 在鼠标位置显示候选游标的菜单
    /// </summary>
    private void ShowContextMenu(Point position, IEnumerable<int> indexes)
    {
        _contextMenu.Visibility = Visibility.Visible;
        // Places the list to the right of the pointer by ContextMenuOffset, level with it.
        Canvas.SetLeft(_contextMenu, position.X + ContextMenuOffset);
        Canvas.SetTop(_contextMenu, position.Y);
        // The list is rebuilt only when the candidates change, which also resets the
        // focus to the first entry. Moving over the same candidates therefore keeps the wheel
        // position.
        var total = GetTotalItems(indexes);
        if (total != _primaryItemCount || !indexes.SequenceEqual(_primaryItems))
        {
            _contextMenu.PART_ItemsControl.Items.Clear();
            var number = 1;
            var count = indexes.Count();
            _count = count;
            _currentItem = 0;
            _contextMenu.PART_ItemsControl.SelectedIndex = 0;
            foreach (var index in indexes)
            {
                // Entries are numbered from 1 with padding by count; for example, the fifth of 12
                // candidates reads "05. " followed by its name.
                _contextMenu.PART_ItemsControl.Items.Add(GetPreffixString(number, count) + ". " + _names[index]);
                number++;
            }
            _primaryItemCount = total;
            _primaryItems = indexes.ToList();
        }
    }

    /// <summary>
    /// 反选靠近鼠标位置的第一个游标的rectInfo的index
    /// </summary>
    private List<int> CollectRangeIndexWithDeselectAsDefaultMode(Point position)
    {
        var matchIndexes = new List<int>();
        if (_rectInfos != null)
        {
            // Runs the brush pass, which also refreshes the outlines, then walks its hits from the
            // highest index down and keeps those whose rectangle contains the pointer.
            var checkedIndexes = SelectRectsAsDefaultMode(position);
            foreach (var i in checkedIndexes.ToArray().Reverse())
            {
                var rectInfo = _rectInfos[i];
                var isPointValid = RectInfoHelper.IsRectInfoInPosition(rectInfo, position);
                if (isPointValid)
                {
                    matchIndexes.Add(i);
                }
            }
        }
        return matchIndexes;
    }

    /// <summary>
    /// 选择靠近鼠标位置的第一个游标的rectInfo的index
    /// </summary>
    private List<int> CollectRangeIndexWithSelectAsDefaultMode(Point position)
    {
        var matchIndexes = new List<int>();
        if (_rectInfos != null)
        {
            // Same walk as the deselect variant: brush hits from the highest index down, kept only
            // when the pointer lies inside.
            var checkedIndexes = SelectRectsAsDefaultMode(position);
            foreach (var i in checkedIndexes.ToArray().Reverse())
            {
                var rectInfo = _rectInfos[i];
                var isPointValid = RectInfoHelper.IsRectInfoInPosition(rectInfo, position);
                if (_ignoreIndexesDefaultMode.Contains(i))
                {
                    continue;
                }
                if (isPointValid)
                {
                    matchIndexes.Add(i);
                }
            }
        }
        return matchIndexes;
    }

    /// <summary>
    /// 连续模式下选择靠近鼠标位置的游标的rectInfo的index
    /// </summary>
    private List<int> CollectRangeIndexWithSelectAsContinualMode(Point position)
    {
        var matchIndexes = new List<int>();
        if (_rectInfos != null)
        {
            // Uses the default-mode brush pass, so its result and outline effects match
            // CollectRangeIndexWithSelectAsDefaultMode.
            var checkedIndexes = SelectRectsAsDefaultMode(position);
            foreach (var i in checkedIndexes.ToArray().Reverse())
            {
                var rectInfo = _rectInfos[i];
                var isPointValid = RectInfoHelper.IsRectInfoInPosition(rectInfo, position);
                if (_ignoreIndexesDefaultMode.Contains(i))
                {
                    continue;
                }
                if (isPointValid)
                {
                    matchIndexes.Add(i);
                }
            }
        }
        return matchIndexes;
    }

    private void ChangeHoverBrushes(IEnumerable<int> indexes, Brush brush)
    {
        for (int i = 0; i < _visualElements3.Count; i++)
        {
            // Listed indices get the brush and every other highlight is cleared, so only one group
            // is marked at a time.
            if (indexes.Contains(i))
            {
                SetVisualElement3Brush(_visualElements3[i], brush);
                // Hiding the outline leaves only the colored stroke visible for that rectangle.
                _visualElements[i].Visibility = Visibility.Hidden;
            }
            else
            {
                SetVisualElement3Brush(_visualElements3[i], null);
            }
        }
    }

    private void ChangeBrushes(params (IEnumerable<int> Indexes, Brush brush)[] items)
    {
        for (int i = 0; i < _visualElements3.Count; i++)
        {
            // All highlights are cleared first, then pairs apply in order, so a later pair wins
            // where indices overlap.
            SetVisualElement3Brush(_visualElements3[i], null);
        }
        foreach (var (indexes, brush) in items)
        {
            for (int i = 0; i < _visualElements3.Count; i++)
            {
                if (indexes.Contains(i))
                {
                    SetVisualElement3Brush(_visualElements3[i], brush);
                    _visualElements[i].Visibility = Visibility.Hidden;
                }
            }
        }
    }

    /// <summary>
    /// 范围筛选出鼠标范围内的标志对应的index
    /// </summary>
    private List<int> RangeSelectMinWidthAsDefaultMode(Point position)
    {
        var indexes = new List<int>();
        // Returns the brush hits in ascending index order, limited to indices that have a
        // highlight shape.
        var matchedIndexes = SelectRectsAsDefaultMode(position);
        for (var i = 0; i < _visualElements3.Count; i++)
        {
            if (matchedIndexes.Contains(i))
            {
                indexes.Add(i);
            }
        }
        return indexes;
    }

    /// <summary>
    /// 范围筛选出鼠标范围内的标志对应的index
    /// </summary>
    private List<int> RangeDeselectMinWidthAsDefaultMode(Point position)
    {
        var newMatchedIndexs = new List<int>();
        // Same result as RangeSelectMinWidthAsDefaultMode: the brush hits in ascending order.
        var matchedIndexes = SelectRectsAsDefaultMode(position);
        for (var i = 0; i < _visualElements3.Count; i++)
        {
            if (matchedIndexes.Contains(i))
            {
                newMatchedIndexs.Add(i);
            }
        }
        return newMatchedIndexs;
    }

    /// <summary>
    /// 框选出范围内的
    /// </summary>
    private void SelectRectByBubble(Point position)
    {
        if (EditMode == EditModeEnum.DefaultMode)
            SelectRectByBubbleAsDefaultMode(position);
        else if (EditMode == EditModeEnum.ContinualMode) // 连续模式
            SelectRectByBubbleAsContinualMode(position);
    }

    private void SelectRectByBubbleAsDefaultMode(Point position)
    {
        // Acts only while the button is held and the drag has not been cancelled by a right click.
        if (!IsPressed) return;
        if (_cancelSelectionCTS.IsCancellationRequested)
        {
            return;
        }
        // The drag rectangle comes from GetMouseDragSelection and is converted to a RectInfo for
        // the containment test.
        var dragSelection = GetMouseDragSelection();
        var bounds = dragSelection.ToRectInfo();

        if (_currentRect != null)
        {
            for (var i = 0; i < _currentRect.Length; i++)
            {
                var visArea = _currentRect[i];
                // A fill shows for each rectangle whose bounds pass the containment test against
                // the drag box, unless the filters exclude it.
                var isValid = RectInfoHelper.IsRectContain(bounds, visArea);
                var isIgnored = _ignoreIndexesContinualMode.Contains(i);
                _visualElements2[i].Visibility = isValid && !isIgnored ? Visibility.Visible : Visibility.Hidden ;
            }
        }

        // Highlights are cleared so only the fills mark the box hits during a default-mode drag.
        foreach (var element in _visualElements3)
        {
            SetVisualElement3Brush(element, null);
        }

    }

    private void SelectRectByBubbleAsContinualMode(Point position)
    {
        if (!IsPressed) return;
        if (_cancelSelectionCTS.IsCancellationRequested)
        {
            return;
        }
        var newMatchedIndexs = new List<int>();
        // The accumulated picks are copied before the loop; the box hits become the pending picks
        // that the release XOR-merges.
        var previewIndexes = new List<int>(_selectedIndexsContinual); // 上次编辑的
        var dragSelection = GetMouseDragSelection();
        var bounds = dragSelection.ToRectInfo();

        if (_currentRect != null)
        {
            for (var i = 0; i < _currentRect.Length; i++)
            {
                var visArea = _currentRect[i];
                var isValid = RectInfoHelper.IsRectContain(bounds, visArea);
                var isIgnored = _ignoreIndexesContinualMode.Contains(i);
                if (isValid && !isIgnored)
                {
                    newMatchedIndexs.Add(i);
                    _visualElements2[i].Visibility = Visibility.Visible;
                }
                else
                {
                    _visualElements2[i].Visibility = Visibility.Hidden;
                }
            }
        }

        // Earlier picks stay marked with the hover brush while the box is dragged.
        ChangeHoverBrushes(previewIndexes, _hoverBrush);
        _selectedIndexsDefault = newMatchedIndexs;
    }

    /// <summary>
    /// 仅仅作为赋值选中的brush使用
    /// </summary>
    private void SetVisualElement3Brush(FrameworkElement element, Brush brush)
    {
        // A null brush removes the stroke, which hides the shape because it has no fill.
        element.SetValue(Shape.StrokeProperty, brush);
    }

    // 修改外部数据同步做到_selectedIndexContinual的数据持续
    public void InitSelectedIndexsContinual(IEnumerable<int> indexs)
    {
        // A null argument keeps the current list; otherwise the input is copied, so later changes
        // to the caller's sequence do not reach this mask.
        if (indexs == null) return;
        _selectedIndexsContinual = new List<int>(indexs);
    }

    public void LoadRectInfos(RectInfo[] infos, string[] selectedInfos)
    {
        // 初始化名字数组，用来显示标注
        var renamer = new PAXEffectRenamer();
        // Names must line up with infos by index. Enumerable.Select throws ArgumentNullException
        // when selectedInfos is null.
        _names = selectedInfos.Select(
            s => {
                return ((XEffectRenamer)renamer).Rename(s);
            }).ToArray();
        _rectInfos = infos;
        // _currentRect gets a shallow copy of the array, so OnSIDLoaded can overwrite its entries
        // with bounds without touching _rectInfos; a null infos leaves it null.
        _currentRect = infos?.Clone() as RectInfo[];
    }

    #region 取消框选

    /// <summary>
    /// 取消框选
    /// </summary>
    private void CancelRectSelection()
    {
        // The cancel flag is read by ArrangeOverride, by the left-button release and by the
        // box-selection passes.
        _cancelSelectionCTS.Cancel();
        ReleaseMouseCapture();
        if (_currentRect != null)
        {
            for (var i = 0; i < _currentRect.Length; i++)
            {
                // Relies on OnSIDLoaded having created one fill per entry of _currentRect.
                _visualElements2[i].Visibility = Visibility.Hidden;
            }
        }
        InvalidateArrange();
    }

    #endregion 取消框选

    private void ApplyFilters(double startLayerRatio, double endLayerRatio, double startWidthRatio, double endWidthRatio, double startHeightRatio, double endHeightRatio)
    {
        // Shows the outline of each rectangle that passes all three ranges and hides the rest.
        if (_rectInfos == null) return;

        var indexes = GetMatchedIndexes(_rectInfos, startLayerRatio, endLayerRatio,
            startWidthRatio, endWidthRatio, startHeightRatio, endHeightRatio);

        for (var i = 0; i < _rectInfos.Length; i++)
        {
            _visualElements[i].Visibility = indexes.Contains(i) ? Visibility.Visible : Visibility.Hidden;
        }
    }

    /// <summary>
    /// A lazy iterator; a null array yields nothing.
    /// </summary>
    private IEnumerable<int> GetMatchedIndexes(RectInfo[] rectInfos, double startLayerRatio, double endLayerRatio, double startWidthRatio, double endWidthRatio, double startHeightRatio, double endHeightRatio)
    {
        for (var index = 0; index < (rectInfos?.Length ?? 0); index++)
        {
            if (IsInternalLayers(rectInfos, index, startLayerRatio, endLayerRatio, startWidthRatio, endWidthRatio, startHeightRatio, endHeightRatio))
            {
                yield return index;
            }
        }
    }

    private bool IsInternalLayers(RectInfo[] rectInfos, int index, double startLayerRatio, double endLayerRatio, double startWidthRatio, double endWidthRatio, double startHeightRatio, double endHeightRatio)
    {
        var length = rectInfos.Length;
        // The layer ratio is the position in the array; for example, index 2 of 4 gives 0.5 and
        // the last index gives 0.75, never 1.
        var layersRatio = 1.0 * index / length;
        if (layersRatio < startLayerRatio || layersRatio > endLayerRatio) return false;
        // The width test is skipped when all widths are equal, which avoids dividing by zero.
        // Example: with widths from 10 to 110, a width of 60 gives a ratio of 0.5.
        if (_endWidthIndex != _startLayerIndex)
        {
            var width = rectInfos[index].Width;
            var widthRatio = (width - _startLayerIndex) / (_endWidthIndex - _startLayerIndex);
            if (widthRatio < startWidthRatio || widthRatio > endWidthRatio) return false;
        }
        // Same normalisation for height, between the smallest and largest height.
        if (_endHeightIndex != _startWidthIndex)
        {
            var height = rectInfos[index].Height;
            var heightRatio = (height - _startWidthIndex) / (_endHeightIndex - _startWidthIndex);
            if (heightRatio < startHeightRatio || heightRatio > endHeightRatio) return false;
        }
        return true;
    }

    private Rectangle CreateRectangle(RectInfo rectInfo)
    {
        // Width and height are kept at least 1 so a degenerate rectangle still yields a visible
        // shape.
        var width = Math.Max(rectInfo.Width, 1);
        var height = Math.Max(rectInfo.Height, 1);
        // Rotating about the rectangle's own centre and then translating to Left and Top places
        // the shape at the rectangle's position; the centre uses the unclamped size.
        var group = new TransformGroup
        {
            Children = new TransformCollection
            {
                new RotateTransform { Angle = rectInfo.Rotation,CenterX = rectInfo.Width / 2, CenterY = rectInfo.Height / 2},
                new TranslateTransform { X = rectInfo.Left, Y = rectInfo.Top},
            }
        };
        // Shapes start hidden and never take hit tests, so all mouse input reaches the mask.
        return new Rectangle
        {
            StrokeThickness = 1,
            Stroke = Brushes.Black,
            Fill = null,
            Width = width,
            Height = height,
            RenderTransform = group,
            Visibility = Visibility.Hidden,
            IsHitTestVisible = false,
            IsEnabled = false
        };
    }

    /// <summary>
    /// 用于判断候选集合是否发生变化的标志
    /// </summary>
    private int GetTotalItems(IEnumerable<int> ie)
    {
        if (ie == null) return 0;
        // Candidate-set signature: for example [7,3] gives 10 + 2 + 10 = 22, while null gives 0.
        return ie.Sum() + ie.Count() + 10;
    }

    /// <summary>
    /// 用于显示标准的000该形式
    /// 超过多少个加前缀
    /// </summary>
    private string GetPreffixString(int i, int count)
    {
        // Pads by the number of digits in count: with 9 entries, 7 reads "7"; with 45, "07"; with
        // 150, "007"; from 1000 on, no padding.
        if (count < 10) return i.ToString("0");
        else if (count < 100) return i.ToString("00");
        else if (count < 1000) return i.ToString("000");
        else return i.ToString();
    }

    public void OnClose()
    {
        // Detaches every handler the constructor attached, so the slider parts and the detector no
        // longer call into this mask.
        _silderMask.PART_ToggleButton.Checked -= PART_ToggleButton_Checked;
        _silderMask.PART_ToggleButton.Unchecked -= PART_ToggleButton_Unchecked;
        _silderMask.PART_LevelDuoSlider.OnValueChanged -= PART_Slider_ValueChanged;
        _silderMask.PART_WidthDuoSlider.OnValueChanged -= PART_Slider_ValueChanged;
        _silderMask.PART_HeightDuoSlider.OnValueChanged -= PART_Slider_ValueChanged;
        _silderMask.PART_ConfirmButton.Click -= PART_ConfirmButton_Click;
        _keyboardBinding.RemoveMatchedHandler(DoubleShiftTriggerContinualMode);
        // The detector is dropped after its handler is removed.
        _keyboardBinding = null;
        Loaded -= AdvanceRectangleSelectionPowerPointMask_Loaded;
    }
}
