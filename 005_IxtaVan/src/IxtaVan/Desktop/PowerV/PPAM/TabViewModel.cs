/*
 * Wraps the Tab model and mirrors its groups as GroupViewModels, which are built once in the
 * constructor. AddGroup keeps the model list and the observable list in step by appending the same
 * new Group to both. Name and ID write through to the model.
 */
#nullable disable

using CommunityToolkit.Mvvm.Input;
using IxtaVan.Desktop.ViewModels;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Collections.ObjectModel;

namespace IxtaVan.Desktop.PowerV.PPAM
{
    public partial class TabViewModel : BaseViewModel
    {
        public ObservableCollection<GroupViewModel> Groups { get => _groups; set { _groups = value; RaiseEvent(nameof(Groups)); } }
        public string Name { get => _model.Name; set { _model.Name = value; RaiseEvent(nameof(Name)); } }
        public string ID { get => _model.ID; set { _model.ID = value; RaiseEvent(nameof(ID)); } }
        public TabViewModel(RibbonPane.Tab model)
        {
            _model = model;
            Groups = new ObservableCollection<GroupViewModel>();
            foreach (var group in model.Groups)
            {
                Groups.Add(new GroupViewModel(group));
            }
        }

        /// <summary>
        /// Group IDs use a fixed GRP prefix and, unlike button IDs, don't include the tab ID. With
        /// groups GRP001 and GRP002 present, the next one is GRP003. Only IDs already in Groups are
        /// checked.
        /// </summary>
        private string NextGroupId()
        {
            var count = 0;
            while (true)
            {
                count++;
                var id = $"GRP{count:000}";
                if (!Groups.Any(g => g.ID == id))
                    return id;
            }
        }

        // 增加组
        [RelayCommand]
        public void AddGroup()
        {
            var model = new RibbonPane.Group()
            {
                ID = this.NextGroupId(),
                Name = "新建组"
            };
            var newModel = new GroupViewModel(model);
            // Adding to the model as well is what lets the group be serialized and exported.
            _model.Groups.Add(model);
            Groups.Add(newModel);
        }

        private RibbonPane.Tab _model;
        private ObservableCollection<GroupViewModel> _groups;
    }
}
