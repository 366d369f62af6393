/*
 * Holds the library of packs: AllPacks is every known pack, Packs the applied subset, and
 * SelectedPack the one being browsed. Selecting a pack updates CurrentData at once but announces
 * it only when the delay invoker fires, so the bound detail view refreshes after the configured
 * 0.25 s rather than on each selection change. Nothing here calls UpdateDragInfo automatically, so
 * it has to be called after AllPacks, Packs or the selection change to rebuild the drag-ready
 * list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using IxtaVan.Desktop.ViewModels.Anyi.Dragable;
using TorriTro.TimeAxis;

namespace IxtaVan.Desktop.ViewModels.Anyi
{
    public class AnyiPackLibViewModel : BaseViewModel
    {
        DelayMessageInvoker DelayMessageInvoker;
        public AnyiPackLibViewModel()
        {
            DelayMessageInvoker = new DelayMessageInvoker(TimeSpan.FromSeconds(0.25));
            AllPacks = new ObservableCollection<AnyiPackViewModel>();
            Packs = new ObservableCollection<AnyiPackViewModel>();
            // Subscribed once here; OnTime is the only place where CurrentData's change is
            // announced after a selection.
            DelayMessageInvoker.OnTime += DelayMessageInvoker_OnTime;
            DragInfo = new DragableAnyiPackListViewModel();
        }

        private ObservableCollection<AnyiPackViewModel> allPacks;
        public ObservableCollection<AnyiPackViewModel> AllPacks
        {
            get => allPacks;
            set => SetProperty(ref allPacks, value);
        }
        
        private ObservableCollection<AnyiPackViewModel> packs;
        public ObservableCollection<AnyiPackViewModel> Packs
        {
            get => packs;
            set => SetProperty(ref packs, value);
        }

        private AnyiPackViewModel selectedPack;
        public AnyiPackViewModel SelectedPack
        {
            get => selectedPack;
            set
            {
                // SelectedChanged runs on every set, even when SetProperty finds the value
                // unchanged, so reselecting the same pack starts the invoker again.
                SetProperty(ref selectedPack, value);
                SelectedChanged();
            }
        }

        private AnyiDataViewModel currentData;
        public AnyiDataViewModel CurrentData
        {
            get => currentData;
            set => SetProperty(ref currentData, value);
        }

        private DragableAnyiPackListViewModel dragInfo;
        public DragableAnyiPackListViewModel DragInfo
        {
            get => dragInfo;
            set
            {
                SetProperty(ref dragInfo, value);
            }
        }

        public void UpdateDragInfo()
        {
            // Builds a fresh list each time and swaps it in whole, so the view rebinds to new
            // wrapper objects instead of seeing old ones change.
            var info = new DragableAnyiPackListViewModel();
            foreach (var v in AllPacks)
            {
                var dV = new DragableAnyiPackViewModel(v);
                dV.Collection = info;
                // Example: AllPacks [A, B, C] with Packs [B] marks only B's wrapper as applied.
                dV.IsApplied = Packs.Contains(v);
                info.Packs.Add(dV);
            }

            if (info.Packs.Any())
            {
                var selected = selectedPack;
                if (selected != null)
                {
                    // The wrapper whose Source is the selected pack is chosen; if that pack is not
                    // in AllPacks the first wrapper is used, and with no selection the list's
                    // SelectedPack stays unset.
                    var sectedPack = info.Packs.FirstOrDefault(p => p.Source == selected);
                    if (sectedPack == null)
                    {
                        sectedPack = info.Packs[0];
                    }
                    info.SelectedPack = sectedPack;
                }
            }

            DragInfo = info;
        }

        private void SelectedChanged()
        {
            DelayMessageInvoker.Start(DateTime.Now, selectedPack);
            // Writes the backing field, not the property, so no change notification goes out here;
            // DelayMessageInvoker_OnTime raises it later.
            if (selectedPack != null)
                currentData = selectedPack.Data;
            else
                currentData = null;
        }

        private void DelayMessageInvoker_OnTime(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(CurrentData));
        }
    }
}
