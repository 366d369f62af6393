/*
 * Wraps a whole effect data set for drag-and-drop editing and keeps selection totals for its
 * groups and effects. The constructor wraps each source group and sets itself as that group's
 * parent. It then listens for changes to the group list and works out the first counts. Groups
 * call RefreshSelection after their own selection changes. That call rebuilds the three-state
 * checkbox from the groups and recomputes the four counts the UI binds to.
 */
using IxtaVan.Desktop.Animation.Anyi;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable;

public class DragableAnyiDataViewModel : BaseViewModel
{
    private AnyiDataViewModel _source;
    public DragableAnyiPackViewModel Parent;
    public AnyiDataViewModel Source
    {
        get => _source;
        set => SetProperty(ref _source, value);
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ObservableCollection<DragableAnyiGroupViewModel> _groups = new();
    public ObservableCollection<DragableAnyiGroupViewModel> Groups
    {
        get => _groups; set => _groups = value;
    }
    bool _isSelected = false;
    public bool? IsSelected
    {
        // With no groups, IsSelectedValid is false, so an empty data set reports false. This holds
        // even though ResetSelectedFromGroups sets _isSelected to true when Groups is empty.
        get => (_isSelected && IsSelectedValid) ? true : false;
        set
        {
            // A null value is stored as false and deselects every group.
            _isSelected = value == true ? true : false;
            RaiseEvent(nameof(IsSelected));
            if (value == true) SelectAllGroups();
            else UnselectAllGroups();
        }
    }
    private bool _isThreeState = false;
    public bool IsThreeState
    {
        get => _isThreeState;
        set { _isThreeState = value; RaiseEvent("IsThreeState"); }
    }
    public bool IsSelectedValid => Groups.Count != 0;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _isChanged = false;
    private int _effectCount = 0;
    int _groupCount = 0;
    int _selectedGroupCount = 0;
    int _selectedEffectCount = 0;
    public bool IsChanged { get => _isChanged; set => _isChanged = value; }
    public int EffectCount => _effectCount;
    public int GroupCount => _groupCount;
    public int SelectedGroupCount => _selectedGroupCount;
    public int SelectedEffectCount => _selectedEffectCount;
    public bool IsReadOnly => GetIsReadOnly();

    /// <summary>
    /// Passing null gives an empty data set with all counts at zero, and it is read-only because
    /// Parent is not set.
    /// </summary>
    public DragableAnyiDataViewModel() : this(null)
    {
    }
    private void Groups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // A read-only data set is not marked changed when its group list changes.
        if (!GetIsReadOnly()) IsChanged = true;
    }

    public DragableAnyiDataViewModel(AnyiDataViewModel source)
    {
        Source = source;
        if (source is not null)
        {
            foreach (var item in source.Groups)
            {
                Groups.Add(new DragableAnyiGroupViewModel(item) { Parent = this });
            }
        }
        Groups.CollectionChanged += Groups_CollectionChanged;
        UpdateSelectedCount();
    }
    /// <summary>
    /// With no pack parent the data set is read-only, and this answer reaches groups and effects
    /// through their own GetIsReadOnly.
    /// </summary>
    public bool GetIsReadOnly()
    {
        if (Parent == null) return true;
        return Parent.IsReadOnly;
    }
    private void ResetSelectedFromGroups()
    {
        // A three-state group counts as neither all nor none, so one partly selected group makes
        // the data set partly selected.
        var isAllSelected = Groups.All(e => e.IsSelected == true && e.IsThreeState == false);
        var isNoneSelected = Groups.All(e => e.IsSelected == false && e.IsThreeState == false);
        if (!isAllSelected && !isNoneSelected)
        {
            _isSelected = true;
            _isThreeState = true;
            return;
        }
        else if (isAllSelected) { _isSelected = true; _isThreeState = false; return; }
        else if (isNoneSelected) { _isSelected = false; _isThreeState = false; return; }
    }
    internal void RefreshSelection()
    {
        ResetSelectedFromGroups();
        RaiseEventOnlyUI(nameof(IsSelected));
        RaiseEventOnlyUI(nameof(IsThreeState));
        UpdateSelectedCount();
    }
    /// <summary>
    /// Example: with one group of 3 selected effects and another with 1 of 2 selected, GroupCount
    /// is 2 and SelectedGroupCount is 1, because the second group is three-state. EffectCount is 5
    /// and SelectedEffectCount is 4.
    /// </summary>
    public void UpdateSelectedCount()
    {
        _groupCount = Groups.Count();
        _selectedGroupCount = Groups.Where(g => g.IsSelected == true && !g.IsThreeState)
            .Count();
        var groupEffects = Groups.SelectMany(g => g.Effects);
        _effectCount = groupEffects
            .Count();
        _selectedEffectCount = groupEffects.Where(e => e.IsSelected)
            .Count();
        RaiseEventOnlyUI(nameof(GroupCount));
        RaiseEventOnlyUI(nameof(SelectedGroupCount));
        RaiseEventOnlyUI(nameof(EffectCount));
        RaiseEventOnlyUI(nameof(SelectedEffectCount));
    }
    internal void SelectAllGroups()
    {
        // Only the fields are set here, without raising change notifications; each group then
        // selects all of its own effects.
        _isThreeState = false;
        _isSelected = true;
        foreach (var group in Groups)
        {
            group.SelectedAll();
        }
    }
    internal void UnselectAllGroups()
    {
        _isThreeState = false;
        _isSelected = false;
        foreach (var group in Groups)
        {
            group.UnselectedAll();
        }
    }
}
