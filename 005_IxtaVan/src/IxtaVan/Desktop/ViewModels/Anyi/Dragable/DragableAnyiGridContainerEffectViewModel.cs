/*
 * Models an effect that holds a 5×5 grid of 25 child items. Children is stored row by row, so
 * index i sits at row i/5, column i%5. Layout decides which cells count by setting each child's
 * IsInLayout. PrimaryPosID picks one cell, and that cell's icon, brush, name and animation types
 * are copied onto the effect itself. Instances are built empty, from a stored grid effect (kept in
 * _origin for write-back), or as a deep copy used by the edit dialog. Update edits a copy and
 * applies it only on a true dialog result, while UpdateNoMode edits this instance in place and
 * waits for the window to close.
 */
namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable;

using IxtaVan.Desktop.Animation.Anyi.Effects;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.UserControls.Anyi;
using Placeholders;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// 可拖动的 GridContainer 效果
/// </summary>
public class DragableAnyiGridContainerEffectViewModel : DragableAnyiEffectEntityBaseViewModel
{
    private AnyiGridContainerEffectViewModel? _origin;
    public int PrimaryPosID { get => _primaryPosId; set => SetPrimaryPosID(value); }
    private GridContainerLayoutEnum _layout;
    private ObservableCollection<DragableAnyiEffectGridContainerItemViewModel> _children;
    /// <summary>
    /// -1 means no primary cell; any value outside 0..Count-1 leaves PrimaryItem null.
    /// </summary>
    private int _primaryPosId = -1; // PrimaryItem in which position
    private DragableAnyiEffectGridContainerItemViewModel? _selectedItem; 
    private DragableAnyiEffectGridContainerItemViewModel? _primaryItem;
    /// <summary>
    /// 子项列表
    /// </summary>
    public ObservableCollection<DragableAnyiEffectGridContainerItemViewModel> Children
    {
        get => _children;
        set => SetProperty(ref _children, value );
    }
    /// <summary>
    /// 布局，实际上控制的哪些子项会生效，这里的值是双向绑定的值
    /// </summary>
    public GridContainerLayoutEnum Layout
    {
        get => _layout;
        set => SetLayout(value);
    }
    /// <summary>
    /// 选中的子项，在子项的属性面板中使用
    /// </summary>
    public DragableAnyiEffectGridContainerItemViewModel? SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    /// <summary>
    /// 动画的主要图标，会作为这个效果在轨道上显示的图标
    /// </summary>
    public DragableAnyiEffectGridContainerItemViewModel? PrimaryItem
    {
        get=> _primaryItem;
        set => SetPrimaryItem(value);
    }
    public DragableAnyiGridContainerEffectViewModel()
    {
        _primaryPosId = -1;
        _children = new ObservableCollection<DragableAnyiEffectGridContainerItemViewModel>(new DragableAnyiEffectGridContainerEmptyItemViewModel[25]);
        _selectedItem = null;
        _children = 
            [
                // 编号与排列的格子编号一致，方便理解
                null, null, null, null, null,
                null, null, null, null, null,
                null, null, null, null, null,
                null, null, null, null, null,
                null, null, null, null, null
            ];
        // Every slot gets its own empty item, so the later lookups by reference in SetLayout and
        // SetPrimaryItem never meet a null; each empty item is named after its hash code.
        for (int i = 0; i < _children.Count(); i++)
        {
            _children[i] = new DragableAnyiEffectGridContainerEmptyItemViewModel();
            _children[i].Name = _children[i].GetHashCode().ToString();
        }

        // PrimaryPosID 12 is the centre cell (row 2, column 2), the same cell that SinglePocket
        // selects with its 1-based cell number 13.
        Layout = GridContainerLayoutEnum.SinglePocket;
        PrimaryPosID = 12;
    }

    public DragableAnyiGridContainerEffectViewModel(AnyiGridContainerEffectViewModel source) 
        : base(source)
    {
        _primaryPosId = -1;
        _children = new ObservableCollection<DragableAnyiEffectGridContainerItemViewModel>(new DragableAnyiEffectGridContainerEmptyItemViewModel[25]);
        _selectedItem = null;
        _origin = source;
        _children = 
        [
            null, null, null, null, null,
            null, null, null, null, null,
            null, null, null, null, null,
            null, null, null, null, null,
            null, null, null, null, null
        ];

        // 预填充
        for (int i = 0; i < _children.Count(); i++)
        {
            _children[i] = new DragableAnyiEffectGridContainerEmptyItemViewModel();
        }

        // Reads source.Children[0..24], so the source list must hold at least 25 entries; null and
        // EmptyGridItemEffectViewModel entries keep the empty item filled in above.
        for (int i = 0; i < _children.Count(); i++)
        {
            AnyiGridItemEffectViewModel? sourceGridItem = source.Children[i];
            if (sourceGridItem is null) continue;
            // 如果不为空
            if (sourceGridItem is not EmptyGridItemEffectViewModel)
            {
                _children[i] = new DragableAnyiEffectGridContainerItemViewModel(sourceGridItem);
            }
        }

        Layout = source.GridContainerLayout;
        // Set after the children are in place, so the appearance copied onto the effect comes from
        // the loaded item at that index.
        PrimaryPosID = source.PrimaryPosID;
    }

    // 用于编辑的子ViewModel
    public DragableAnyiGridContainerEffectViewModel(DragableAnyiGridContainerEffectViewModel origin)
    {
        _primaryPosId = -1;
        _children = new ObservableCollection<DragableAnyiEffectGridContainerItemViewModel>(new DragableAnyiEffectGridContainerEmptyItemViewModel[25]);
        _selectedItem = null;
        Name = origin.Name;
        IconType = origin.IconType;
        ImageSource = origin.ImageSource;
        IconSVGPath = origin.IconSVGPath;
        Brush = origin.Brush;
        Description = origin.Description;
        AdvancedNativeAnimType = origin.AdvancedNativeAnimType;
        PackIconShortName = origin.PackIconShortName;
        NativeAnimType = origin.NativeAnimType;
        Parent = origin.Parent;
        // Each child is cloned so the dialog can change items without touching the instance it was
        // copied from.
        _children = new ObservableCollection<DragableAnyiEffectGridContainerItemViewModel>(origin._children.Select(c => c.Clone()).OfType<DragableAnyiEffectGridContainerItemViewModel>());
        // PrimaryPosID is applied before Layout, and the primary cell's appearance overwrites the
        // fields copied from origin above.
        PrimaryPosID = origin.PrimaryPosID;
        Layout = origin.Layout;

    }

    // 当可拖动子项被选中时，更新
    private void SetPrimaryItem(DragableAnyiEffectGridContainerItemViewModel? item)
    {
        // If the item is not in Children, IndexOf gives -1, which clears the primary as handled in
        // SetPrimaryPosID.
        int targetPosID = _children.IndexOf(item);

        SetPrimaryPosID(targetPosID);
    }

    // 当可拖动子项被选中时，更新
    private void SetPrimaryPosID(int value)
    {
        // For example, value 12 selects Children[12]; value -1 or 25 makes ElementAtOrDefault
        // return null, so every IsPrimary becomes false and the effect keeps its current
        // appearance.
        _primaryPosId = value;
        _primaryItem = _children.ElementAtOrDefault(value);
        RaiseEventOnlyUI(nameof(PrimaryItem));

        // 刷新其他选项的主要图标标志
        foreach (var item in _children)
        {
            item.IsPrimary = item == _primaryItem; // 只有被选中的PrimaryItem对应的值才会为真，其余为否
        }

        if (PrimaryItem is null) return;

        PackIconShortName = PrimaryItem.PackIconShortName;
        Description = PrimaryItem.Description;
        AdvancedNativeAnimType = PrimaryItem.AdvancedNativeAnimType;
        NativeAnimType = PrimaryItem.NativeAnimType;
        IconSVGPath = PrimaryItem.IconSVGPath;
        IconType = PrimaryItem.IconType;
        ImageSource = PrimaryItem.ImageSource;
        Brush = PrimaryItem.Brush;
        Name = _primaryItem.Name;
    }

    /// <summary>
    /// 更新自身轨道上的图标（相当于还没有打开属性就更新了）
    /// </summary>
    public override void Update()
    {
        // Editing a clone means a cancelled dialog leaves this instance unchanged.
        DragableAnyiGridContainerEffectViewModel vm = new(this); // 克隆一个新的对象以应用更改
        vm.SelectedItem = PrimaryItem; // 用对应的主要对象初始化编辑框
        AnyiEditGridContainerEffectUserControl window = new(vm);
        var result = WindowService.CreateDialog(window);

        if (result == true)
        {
            Layout = vm.Layout;
            // Children is replaced before PrimaryItem so that the IndexOf lookup in SetPrimaryItem
            // finds vm's primary item in the adopted collection; the adopted items keep the
            // IsInLayout flags set in the dialog, because the Layout line above marked the
            // previous collection.
            Children = vm.Children;
            PrimaryItem = vm.PrimaryItem;

            IsChanged = true;
            // Parent must be set whenever the dialog is accepted.
            Parent!.IsChanged = true; // 更改了内容，此时AnyiViewModel也需要发生了变化
        }
    }

    /// <summary>
    /// 获取该DragableAnyiGridContainerEffectViewModel所有尚未储存的内容为新的Model
    /// </summary>
    /// <returns></returns>
    public AnyiGridContainerEffectViewModel GetOrCreateNewAnyiGridContainerEffectViewModel()
    {
        // Slots whose child is null stay null in the array handed to _origin.
        AnyiGridItemEffectViewModel[] items = new AnyiGridItemEffectViewModel[_children.Count];
        for(int i = 0; i < this._children.Count; i++)
        {
            var child = this._children[i];
            if(child is not null)
            {
                items[i] = child.GetOrCreateNewAnyiGridItemEffectViewModel();
            }
        }
        // _origin is set only by the constructor taking an AnyiGridContainerEffectViewModel, so
        // this needs an instance built that way; the stored model itself is updated and returned
        // rather than a new one.
        _origin!.Children = items.ToList();
        _origin.PrimaryPosID = this.PrimaryPosID;
        _origin.GridContainerLayout = Layout;
        return _origin;
    }

    private void SetLayout(GridContainerLayoutEnum layout)
    {
        var innerIndexes = GetInnerIndexes(layout);
        foreach (var child in _children)
        {
            // A child counts as in the layout exactly when its own slot is one of the cells listed
            // for that layout.
            child.IsInLayout = innerIndexes.Contains(child);
        }

        _layout = layout;
        RaiseEventOnlyUI(nameof(Layout));
    }

    internal void RefreshLayout()
    {
        // Call this after the contents of Children change, so IsInLayout is recomputed for the
        // current items.
        SetLayout(_layout); // 重新设置Layout以判断新的的属性面板哪些需要显示，哪些需要隐藏
    }

    // 根据背包布局来获取对应子项
    private List<DragableAnyiEffectGridContainerItemViewModel> GetInnerIndexes(GridContainerLayoutEnum layout)
    {
        var formula = GetSequeceFlag(layout);
        List<DragableAnyiEffectGridContainerItemViewModel> innerIndexes = [];
        foreach (var item in formula) 
        {
            // Cell numbers are 1-based, so number 13 maps to _children[12].
            innerIndexes.Add(_children[item-1]); 
        }
        return innerIndexes;
    }

    // 根据背包布局来获取对应的格子对应的序号
    private int[] GetSequeceFlag(GridContainerLayoutEnum layout)
    {
        // Cells are numbered 1..25 row by row. PocketX3's 7, 8, 9, 12, 13, 14, 17, 18, 19 is the
        // central 3×3 block, and PocketX5 adds 3, 11, 15 and 23, the middle cell of each outer
        // edge. Backpack, ItemIndex and any other value select all 25 cells.
        return (layout) switch
        {
            GridContainerLayoutEnum.SinglePocket => [13],
            GridContainerLayoutEnum.PocketX3 => [7, 8, 9, 12, 13, 14, 17, 18, 19],
            GridContainerLayoutEnum.PocketX5 => [7, 8, 9, 12, 13, 14, 17, 18, 19, 3, 11, 15, 23],
            GridContainerLayoutEnum.Backpack => Enumerable.Range(1, 25).ToArray(), // 代表全显示

            GridContainerLayoutEnum.CustomSmallUp => [8, 12, 13, 14, 18],
            GridContainerLayoutEnum.CustomSmallDown => [12, 13, 14],
            GridContainerLayoutEnum.CustomBorder => [11, 12, 13, 14, 15],
            GridContainerLayoutEnum.CustomShell => GenerateShell().ToArray(),

            GridContainerLayoutEnum.ItemIndex => Enumerable.Range(1, 25).ToArray(), // 代表全显示
            _=> Enumerable.Range(1, 25).ToArray(),
        };

        IEnumerable<int> GenerateShell()
        {
            // Yields the 1-based number of every non-null slot.
            for (int i = 0; i < _children.Count; i++)
            {
                if (_children[i] is null) continue;
                yield return i + 1;
            }
        }
    }

    /// <summary>
    /// 更新自身轨道上的图标（相当于还没有打开属性就更新了）
    /// </summary>
    public async Task<bool> UpdateNoMode()
    {
        bool hasWindowClosed = false; // 用于判断编辑窗口是否关闭
        // Unlike Update, no clone is made, so every edit in the window applies to this instance at
        // once.
        DragableAnyiGridContainerEffectViewModel vm = this;
        vm.SelectedItem = this.PrimaryItem;

        AnyiEditGridContainerEffectUserControl window = new(vm);
        // The owner window is looked up only once the control has loaded, and its Closed event is
        // hooked then.
        window.Loaded += TempWindowPropertiesSetup;
        var dialogResult = WindowService.CreateDialog(window, false);

        // Spins on a thread-pool thread until the Closed handler, running on the UI thread, sets
        // the flag; Volatile.Read makes each iteration read the current value. The method
        // therefore returns true once the window has closed.
        await Task.Run(WaitForWindowClose);
        return hasWindowClosed;
        bool WaitForWindowClose()
        {
            while(!System.Threading.Volatile.Read(ref hasWindowClosed))
            {
                // 用于等待编辑窗口关闭
            }
            return true;
        }

        // 窗口关闭时通知等待结束
        void TempWindowPropertiesSetup(object s, RoutedEventArgs e)
        {
            Window w = WindowService.GetOwnerWindow(window);
            w.Closed += WindowClosedEventHandler;
        }

        void WindowClosedEventHandler(object? s, EventArgs e)
        {
            hasWindowClosed = true;
        }
    }
}
