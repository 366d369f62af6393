/*
 * Wraps an AnyiData's groups in group view models that point back to this instance, holds them in
 * an observable collection for binding, and writes them back on export. Read-only state comes from
 * the owning pack view model when one is set.
 */
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Service;
using Newtonsoft.Json;

using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace IxtaVan.Desktop.ViewModels.Anyi
{
    public class AnyiDataViewModel : BaseViewModel
    {
        public readonly AnyiData AnyiData;
        public AnyiPackViewModel AnyiPackViewModel;
        public AnyiDataViewModel() { _groups = new ObservableCollection<AnyiGroupViewModel>(); }
        public AnyiDataViewModel(AnyiData data) : this()
        {
            AnyiData = data;
            ToViewModel(data);
        }

        private void ToViewModel(AnyiData data)
        {
            foreach (var group in data.Groups)
            {
                var groupVm = new AnyiGroupViewModel(group) { AnyiDataViewModel = this };
                Groups.Add(groupVm);
            }
        }

        private ObservableCollection<AnyiGroupViewModel> _groups;
        public ObservableCollection<AnyiGroupViewModel> Groups
        {
            get => _groups;
            set
            {
                _groups =value;
                RaiseEvent(nameof(Groups));
            }
        }

        public string DataInfo => this.GetHashCode().ToString();

        /// <summary>
        /// Replaces the groups on the same AnyiData given to the constructor and returns that
        /// instance, so the source data itself is changed.
        /// </summary>
        public AnyiData ExportData()
        {
            var exportedGroups = Groups.Select(g => g.ExportGroup()).ToList();
            AnyiData.Groups = exportedGroups;
            return AnyiData;
        }


        public bool GetIsReadOnly()
        {
            // Without an owning pack the data counts as read-only.
            if(AnyiPackViewModel is null) return true;
             else return AnyiPackViewModel.GetIsReadOnly();
        }

    }
}
