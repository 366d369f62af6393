/*
 * Wraps an effect group for drag-and-drop editing and keeps a three-state checkbox in step with
 * its effects. The constructor wraps each supported effect, then listens for changes to the
 * collection. Each change marks the group and its parent data as changed and recomputes the
 * selection. Selecting the group pushes the choice down to every effect and then asks the parent
 * data to recount. Read-only status comes from the parent chain, and renaming writes through to
 * the source group.
 */
using IxtaVan.Core.Model;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Services;
using IxtaVan.Theme.Controls;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable;

public class DragableAnyiGroupViewModel : BaseViewModel
{
    private AnyiGroupViewModel _source;
    public DragableAnyiDataViewModel Parent;
    public AnyiGroupViewModel Source
    {
        get => _source;
        set => SetProperty(ref _source, value);
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ObservableCollection<DragableAnyiEffectBaseViewModel> _effects = new();
    public ObservableCollection<DragableAnyiEffectBaseViewModel> Effects
    {
        get => _effects; set => _effects = value;
    }
    public string Name
    {
        get => _source.Name;
        // The new name goes straight into the source group, so the wrapped model changes at once.
        set { _source.Name = value; RaiseEvent(nameof(Name)); }
    }
    bool? _isSelected = false;
    public bool? IsSelected
    {
        // A partial selection also returns true, with IsThreeState true as well. IsSelectedValid
        // is always true here, so the getter simply reflects whether _isSelected is true.
        get { if (_isSelected == true && IsSelectedValid) return true; else return false; }
        set
        {
            _isSelected = value;
            RaiseEvent(nameof(IsSelected));
            // Both null and false deselect every effect, so the UI cannot leave the group in the
            // indeterminate state. The parent recounts afterwards so its totals follow the new
            // state.
            if (value == true) SelectedAll();
            else UnselectedAll();
            Parent?.RefreshSelection();
        }
    }
    bool _isThreeState = false;
    public bool IsThreeState
    {
        get => _isThreeState;
        private set { _isThreeState = value; RaiseEvent(nameof(IsThreeState)); }
    }
    public bool IsSelectedValid => true;
    bool _isFolded = false;
    public bool IsFolded { get => _isFolded; set => SetProperty(ref _isFolded, value); }
    bool _isChanged = false;
    public bool IsChanged
    {
        get => _isChanged;
        set
        {
            _isChanged = value;
            // This flag moves upward only: the parent's IsChanged is set to true but never cleared
            // from here.
            if (Parent is not null) Parent.IsChanged = true;
        }
    }
    public bool IsReadOnly => GetIsReadOnly();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ICommand UpdateCommand { get; private set; }
    /// <summary>
    /// Effects of any type other than the two handled here are skipped, so Effects can hold fewer
    /// items than source.Effects. The handler is attached after the loop, so filling the collection
    /// at first does not mark the group as changed.
    /// </summary>
    public DragableAnyiGroupViewModel(AnyiGroupViewModel source)
    {
        Source = source;
        foreach (var item in source.Effects)
        {
            DragableAnyiEffectBaseViewModel eff = null;
            switch (item)
            {
                case AnyiSingleEffectViewModel singleEff:
                    eff = new DragableAnyiEffectViewModel(singleEff) { Parent = this };
                    break;
                case AnyiGridContainerEffectViewModel gridCon:
                    eff = new DragableAnyiGridContainerEffectViewModel(gridCon) { Parent = this };
                    break;
                default:
                    continue;
            }
            Effects.Add(eff);
        }
        Effects.CollectionChanged += Effects_CollectionChanged;
        UpdateCommand = new RelayCommand(RenameGroup);
    }
    private void Effects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        IsChanged = true;
        RefreshSelectionState();
        if (Parent is not null) Parent.IsChanged = true;
    }

    public bool GetIsReadOnly()
    {
        if (Parent == null) return false;
        else return Parent.GetIsReadOnly();
    }

    private void RenameGroup()
    {
        // A read-only group ignores rename requests. If the input box is cancelled, the name stays
        // unchanged.
        if (GetIsReadOnly()) return;
        var inputText = Name;
        var value = InputTextPage.CreateInputBox("重命名", "请输入新的名称", inputText);
        if (!value.IsOK)
            return;
        Name = value.Content;
    }

    /// <summary>
    /// Example: with 3 effects and 2 of them selected, neither "all" nor "none" is true, so
    /// _isSelected becomes true and _isThreeState becomes true. An empty Effects counts as all
    /// selected. Only the fields are updated here; RefreshSelectionState raises the notifications.
    /// </summary>
    public void ResetSelectedFromEffects()
    {
        var isAllSelected = Effects.All(e => e.IsSelected);
        var isNoneSelected = Effects.All(e => !e.IsSelected);
        if (!isAllSelected && !isNoneSelected)
        {
            _isSelected = true;
            _isThreeState = true;
            return;
        }
        else if (isAllSelected) { _isSelected = true; _isThreeState = false; return; }
        else if (isNoneSelected) { _isSelected = false; _isThreeState = false; return; }
    }
    internal void RefreshSelectionState()
    {
        ResetSelectedFromEffects();
        RaiseEventOnlyUI(nameof(IsSelected));
        RaiseEventOnlyUI(nameof(IsThreeState));
        Parent?.RefreshSelection();
    }
    /// <summary>
    /// The three-state flag is cleared before notifying, then each effect is selected. The parent
    /// is not told here; the IsSelected setter does that afterwards.
    /// </summary>
    public void SelectedAll()
    {
        _isSelected = true;
        _isThreeState = false;
        RaiseEventOnlyUI(nameof(IsSelected));
        RaiseEventOnlyUI(nameof(IsThreeState));
        foreach (var item in Effects)
        {
            item.Select();
        }
    }

    public void UnselectedAll()
    {
        _isSelected = false;
        _isThreeState = false;
        RaiseEventOnlyUI(nameof(IsSelected));
        RaiseEventOnlyUI(nameof(IsThreeState));
        foreach (var item in Effects)
        {
            item.Unselected();
        }
    }
}
