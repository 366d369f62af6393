/*
 * Holds the editable list of packs and turns a selection change into a delayed load of that pack's
 * details. Setting SelectedPack clears LazySelectedPack and CurrentDragableData at once and starts
 * the invoker. When the invoker raises OnTime, those two properties are refilled from whatever is
 * selected at that moment. IsSelectedMode switches the list and every pack between single and
 * multiple selection. DeleteSelected removes the multi-selected packs and clears the detail view
 * if its data went with them.
 */
using TorriTro.TimeAxis;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable
{
    public class DragableAnyiPackListViewModel
        : BaseViewModel
    {
        /// <summary>
        /// Built with a 300 ms span; its OnTime handler below fills the lazily loaded properties.
        /// </summary>
        private DelayMessageInvoker _selectionChangedInvoker;

        public ObservableCollection<DragableAnyiPackViewModel> Packs { get; set; }

        private DragableAnyiPackViewModel _selectedPack;
        public DragableAnyiPackViewModel SelectedPack
        {
            get => _selectedPack;
            set
            {
                SetProperty(ref _selectedPack, value);
                OnSelectedPackChanged();
            }
        }

        private DragableAnyiPackViewModel _lazySelectedPack;
        public DragableAnyiPackViewModel LazySelectedPack
        {
            get => _lazySelectedPack;
            set
            {
                SetProperty(ref _lazySelectedPack, value);
            }
        }

        private IEnumerable _selectedPacksInAllPacks;
        public IEnumerable SelectedPacksInAllPacks
        {
            get => _selectedPacksInAllPacks;
            set => SetProperty(ref _selectedPacksInAllPacks, value);
        }

        private DragableAnyiDataViewModel _currentDragableData;
        public DragableAnyiDataViewModel CurrentDragableData
        {
            get => _currentDragableData;
            set => SetProperty(ref _currentDragableData, value);
        }

        private bool _isSelectedMode = false;
        public bool IsSelectedMode
        {
            get => _isSelectedMode;
            set
            {
                _isSelectedMode= value;
                this.RaiseEvent(nameof(IsSelectedMode));
                if (value)
                    this.EnterSelectedMode();
                else
                    this.LeaveSelectedMode();
            }
        }

        private SelectionMode _selectionMode = SelectionMode.Single;
        public SelectionMode SelectionMode
        {
            get => _selectionMode;
            set
            {
                SetProperty(ref _selectionMode, value);
            }
        }

        public DragableAnyiPackListViewModel()
            : base()
        {
            _selectionChangedInvoker = new DelayMessageInvoker(TimeSpan.FromMilliseconds(300));
            Packs = new ObservableCollection<DragableAnyiPackViewModel>();

            Packs.CollectionChanged += (c, d) =>
            {
            };
            // The sender is the pack handed to Start. A null sender does nothing, so deselecting
            // leaves both lazy properties null. The handler reads _selectedPack as it is now, not
            // the sender, so the latest selection wins.
            _selectionChangedInvoker.OnTime += (c, d) =>
            {
                var pack = c as DragableAnyiPackViewModel;
                if (pack is not null)
                {
                    if (_selectedPack is not null)
                    {
                        // Fields are written directly and notified by hand, so both properties are
                        // raised only after both values are set.
                        _lazySelectedPack = _selectedPack;
                        _currentDragableData = _selectedPack.Data;
                    }
                    else
                    {
                        _lazySelectedPack = null;
                        _currentDragableData = null;
                    }
                    OnPropertyChanged(nameof(LazySelectedPack));
                    OnPropertyChanged(nameof(CurrentDragableData));
                }
            };
        }

        /// <summary>
        /// Every selection change restarts the delay and blanks the detail properties until it
        /// fires. Switching packs therefore never shows the previous pack's data.
        /// </summary>
        private void OnSelectedPackChanged()
        {
            _selectionChangedInvoker.Start(DateTime.Now, _selectedPack);

            // 在切换的瞬间，取消名称编辑
            if (_selectedPack is not null)
                _selectedPack.IsEditing = false;

            LazySelectedPack = null;
            CurrentDragableData = null;
        }

        /// <summary>
        /// Clears each pack's own IsSelected and flags it as multi-mode before the list's
        /// SelectionMode changes. Both this and LeaveSelectedMode rerun even when IsSelectedMode is
        /// set to the value it already has.
        /// </summary>
        public void EnterSelectedMode()
        {
            foreach (var pack in Packs)
            {
                pack.IsSelected = false;
                pack.IsMultiMode = true;
            }

            SelectionMode = SelectionMode.Multiple;
        }

        public void LeaveSelectedMode()
        {
            foreach (var pack in Packs)
            {
                pack.IsSelected = false;
                pack.IsMultiMode = false;
            }
            SelectionMode = SelectionMode.Single;
        }

        public void DeleteSelected()
        {
            if (SelectedPacksInAllPacks is null)
                return;

            // OfType drops nulls and non-pack items. ToArray takes a copy so the loop does not
            // enumerate the selection while Packs changes under it.
            var packs = SelectedPacksInAllPacks.OfType<DragableAnyiPackViewModel>().ToArray();

            foreach (var pack in packs)
            {
                Packs.Remove(pack);
            }

            // 如果当前编辑框中的内容属于被删除对象，则需要将当前编辑框的内容清空
            if (CurrentDragableData is not null)
            {
                // The detail view is kept only if some remaining pack still owns exactly that data
                // object.
                var isContains = Packs.Select(x => x.Data).Contains(CurrentDragableData);
                if(!isContains)
                {
                    CurrentDragableData = null;
                    LazySelectedPack = null;
                    // The backing field is cleared, bypassing the setter, so OnSelectedPackChanged
                    // does not restart the delayed load for a null pack.
                    _selectedPack = null;
                    this.RaiseEventOnlyUI((nameof(SelectedPack)));
                }
            }

            this.RaiseEventOnlyUI(nameof(CurrentDragableData));
        }
    }
}
