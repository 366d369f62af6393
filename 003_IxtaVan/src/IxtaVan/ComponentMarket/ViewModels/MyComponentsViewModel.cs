/*
 * Backs the screen that lists the user's owned components. It loads the components from the online
 * service into one observable collection, and three CollectionViewSource filters over that
 * collection split it into enabled, disabled and outdated lists. Weak per-item handlers on
 * IsLocalEnable and IsSelected refresh those lists and keep a tri-state select-all box in step. A
 * guard flag stops the select-all setter from starting that recount once for every item it
 * touches. Event-bus messages from the gallery either mark gallery items as owned or trigger a
 * reload, and Dispose unhooks everything and writes the local component list to disk.
 */
using IxtaVan.ComponentMarket.Events;
using IxtaVan.ComponentMarket.Resources;
using IxtaVan.Core;
using IxtaVan.Core.Utils;
using IxtaVan.InstallCore.Shared;
using IxtaVan.MEFComponent;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using IxtaVan.Theme.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Dto;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Vo.Plugins;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace IxtaVan.ComponentMarket.ViewModels
{
    /// <summary>
    /// Receives ComponentViewModelEditedEventArgs through the shared event bus, so Dispose must be
    /// called to unregister it and to save the component list.
    /// </summary>
    public class MyComponentsViewModel : ObservableObject, IRecipient<ComponentViewModelEditedEventArgs>, IDisposable
    {
        /// <summary>
        /// Order matters here: the collection handler and the view sources are attached before
        /// LoadComponents, so every item it adds gets its property handlers and shows up in the
        /// filtered views. LoadComponents is async void, so the constructor returns before any data
        /// arrives.
        /// </summary>
        public MyComponentsViewModel()
        {
            Components = new ObservableCollection<LocalComponentViewModel>();
            // This is a weak handler, so the collection does not keep this view model alive. It
            // reacts only to Add actions.
            CollectionChangedEventManager.AddHandler(Components, Components_CollectionChanged);

            EnabledComponentsViewSource.Source = Components;
            EnabledComponentsViewSource.Filter += EnabledItemView_Filter;

            DisabledComponentsViewSource.Source = Components;
            DisabledComponentsViewSource.Filter += DisableItemView_Filter;

            OutdateComponentsViewSource.Source = Components;
            OutdateComponentsViewSource.Filter += OutdateItemView_Filter;

            LoadComponents();

            ServiceLocator.IocHelper.GetEventBus().Register<ComponentViewModelEditedEventArgs>(this, nameof(ComponentViewModelEditedEventArgs));

            SetSelectedEnableAllCommand = new RelayCommand(SetSelectedEnableAll);
            SetSelectedDisableAllCommand = new RelayCommand(SetSelectedDisableAll);
            SearchCommand = new RelayCommand(Search);
            RefreshKeywordCommand = new RelayCommand(RefreshKeyword);
            GotoGalleryCommand = new RelayCommand(GotoGallery);
        }

        public void Refresh()
        {
            LoadComponents();
        }

        public void GotoGallery()
        {
            var args = new ComponentMarketEventArgs()
            {
                Type = ComponentMarketEventArgs.ArgType.NavigateTo,
                Uri = "pack://application:,,,/IxtaVan.ComponentMarket;component/Views/ComponentGallery/ComponentGalleryView.xaml"
            };
            // Navigation is sent as a message over the event bus, using the second argument as the
            // token, and this class does not swap views itself.
            ServiceLocator.IocHelper.GetEventBus().Send(args, "MarketViewdgxfhtzxrxfgcbnvhfd");
        }

        /// <summary>
        /// Reads the token from the stored UserInfo and awaits the service call. It then applies
        /// the result on the UI thread, because Components is bound to the views and their filters
        /// run there.
        /// </summary>
        private async void LoadComponents()
        {
            var response = await API.GetUserPlugins(new GetUserPluginsRequestVo(ServiceLocator.IocHelper.GetStorageService().Get<UserInfo>().Token));

            await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (!response.Success)
                {
                    Logger.Error("MyComponentsViewModel.LoadComponents: API.GetUserPlugins " + response.Message);
                    ComponentMarketEventArgs.SendError("无法获得用户组件", response.Message);
                    // On failure the existing items are kept, since the collection is cleared only
                    // after a successful response.
                    return;
                }
                // Clearing before re-adding means each reload replaces the list instead of
                // appending duplicates.
                ClearCompsCore();
                foreach (var component in response.Rows)
                {
                    // PRESET_FUNCTION rows never enter Components. As a result they are never
                    // reported as owned, and they are never saved.
                    if (component.PluginType == "PRESET_FUNCTION")
                    {
                        continue;
                    }
                    var vm = new LocalComponentViewModel(component);
                    Components.Add(vm);
                }
            });
        }

        /// <summary>
        /// 清理 <see cref="Components"/> 上的监听事件，防止 Binding 的事件发送异常。
        /// </summary>
        private void ClearCompsCore()
        {
            // ObservableCollection.Clear raises Reset, not Remove, and
            // Components_CollectionChanged handles only Add. So the per-item handlers have to be
            // detached here by hand before clearing.
            foreach (LocalComponentViewModel component in Components)
            {
                PropertyChangedEventManager.RemoveHandler(component, Component_IsEnableChanged, nameof(ComponentViewModel.IsLocalEnable));
                PropertyChangedEventManager.RemoveHandler(component, Component_IsSelectedChanged, nameof(LocalComponentViewModel.IsSelected));
            }
            Components.Clear();
        }

        #region 稀有的界面部分

        private void EnabledItemView_Filter(object sender, FilterEventArgs e)
        {
            if (e.Item is LocalComponentViewModel item)
            {
                // An item must meet all four conditions to appear. An enabled item without a
                // download URI therefore appears in neither the enabled nor the disabled list.
                e.Accepted = item.IsLocalEnable &&
                    CheckKeyword(item, Keyword) &&
                    item.HasDownloadUri &&
                    item.IsSupportCurrentVersion;
            }
        }

        private void DisableItemView_Filter(object sender, FilterEventArgs e)
        {
            if (e.Item is LocalComponentViewModel item)
            {
                e.Accepted = !item.IsLocalEnable &&
                    CheckKeyword(item, Keyword) &&
                    item.HasDownloadUri &&
                    item.IsSupportCurrentVersion;
            }
        }

        private void OutdateItemView_Filter(object sender, FilterEventArgs e)
        {
            if (e.Item is LocalComponentViewModel item)
            {
                // This filter ignores both the keyword and the enable state. Any component that
                // does not support the current version lands here.
                e.Accepted = !item.IsSupportCurrentVersion;
            }
        }

        #endregion 稀有的界面部分

        private void Components_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // OfType skips entries that are not LocalComponentViewModel, so only real
                    // components get handlers.
                    foreach (LocalComponentViewModel component in e.NewItems.OfType<LocalComponentViewModel>())
                    {
                        PropertyChangedEventManager.AddHandler(component, Component_IsEnableChanged, nameof(ComponentViewModel.IsLocalEnable));
                        PropertyChangedEventManager.AddHandler(component, Component_IsSelectedChanged, nameof(LocalComponentViewModel.IsSelected));
                    }
                    break;
            }
        }

        /// <summary>
        /// Looks at the items visible in the enabled view when IsAvailableMode is set, at the
        /// outdated view in outdated mode, and otherwise at the disabled view. All returns true on an empty sequence, so an empty list
        /// reports Ture.
        /// </summary>
        private MyComponentsViewModel.TriBool CheckIsAllSelected()
        {
            CollectionViewSource viewSource = null;
            if (IsAvailableMode) { viewSource = EnabledComponentsViewSource; }
            else if (!IsUnavailableMode && IsOutdateMode) { viewSource = OutdateComponentsViewSource; }
            else { viewSource = DisabledComponentsViewSource; }

            if (viewSource.View.OfType<LocalComponentViewModel>().All(i => i.IsSelected))
            {
                return MyComponentsViewModel.TriBool.Ture;
            }
            else if (viewSource.View.OfType<LocalComponentViewModel>().Any(i => i.IsSelected))
            {
                return MyComponentsViewModel.TriBool.Mixed;
            }
            else
            {
                return MyComponentsViewModel.TriBool.False;
            }
        }

        #region 筛选工具

        /// <summary>
        /// Keywords are split on spaces and matched with OR semantics. For example, "chart table"
        /// accepts a component whose name contains "chart" or whose description contains "table".
        /// </summary>
        private bool CheckKeyword(ComponentViewModel c, string keywords)
        {
            if (string.IsNullOrWhiteSpace(keywords)) { return true; }
            var keys = keywords.Split(' ');
            foreach (string key in keys)
            {
                if (MatchKeyword(c, key)) { return true; }
            }
            return false;
        }

        private bool MatchKeyword(ComponentViewModel c, string keyword)
        {
            if (string.IsNullOrWhiteSpace(keyword)) { return true; }
            // string.Contains is an ordinal, case-sensitive match, so "Chart" does not match
            // "chart".
            if (c.Name.Contains(keyword)) { return true; }
            if (c.Description.Contains(keyword)) { return true; }
            return false;
        }

        #endregion 筛选工具

        #region 内容绑定属性

        /// <summary>
        /// The bus registration and filters are detached before SaveCore runs, while Components
        /// still holds every item to export.
        /// </summary>
        public void Dispose()
        {
            ServiceLocator.IocHelper.GetEventBus().Remove<ComponentViewModelEditedEventArgs>(this, nameof(ComponentViewModelEditedEventArgs));
            CollectionChangedEventManager.RemoveHandler(Components, Components_CollectionChanged);
            EnabledComponentsViewSource.Filter -= EnabledItemView_Filter;
            DisabledComponentsViewSource.Filter -= DisableItemView_Filter;
            EnabledComponentsViewSource.Source = null;
            DisabledComponentsViewSource.Source = null;
            SaveCore();
        }

        private void SaveCore()
        {
            // When the list is empty this returns early, so the existing config file is left as it
            // is rather than overwritten with an empty list.
            if (Components.Count == 0)
            {
                return;
            }
            FileSystemHelper.CreateFolder(FileIndex.PackageDir);
            // Each component exports its own local info, and the snapshot array is wrapped in a
            // LocalComponentInfoList before saving.
            LocalComponentInfoList list = new LocalComponentInfoList(Components.Select(c => c.ExportLocalComponentInfo()).ToArray());
            list.Save(FileIndex.CompsConfigFilePath);
        }

        private ObservableCollection<LocalComponentViewModel> components;

        public ObservableCollection<LocalComponentViewModel> Components
        {
            get => components;
            set => SetProperty(ref components, value);
        }

        public CollectionViewSource EnabledComponentsViewSource { get; private set; } = new CollectionViewSource();

        public CollectionViewSource DisabledComponentsViewSource { get; private set; } = new CollectionViewSource();

        public CollectionViewSource OutdateComponentsViewSource { get; private set; } = new CollectionViewSource();

        private bool isMultipleMode = false;

        /// <summary>
        /// Setting this flag or any of the other mode flags clears the selection of every
        /// component, including those outside the current list.
        /// </summary>
        public bool IsMultipleMode
        {
            get => isMultipleMode;
            set
            {
                SetProperty(ref isMultipleMode, value);
                CheckAvailableMode();
            }
        }

        private bool isAvailableMode = true;

        public bool IsAvailableMode
        {
            get => isAvailableMode;
            set
            {
                SetProperty(ref isAvailableMode, value);
                CheckAvailableMode();
            }
        }

        private bool isUnavailableMode = false;

        public bool IsUnavailableMode
        {
            get => isUnavailableMode;
            set
            {
                SetProperty(ref isUnavailableMode, value);
                CheckAvailableMode();
            }
        }

        private bool isOutdateMode = false;

        public bool IsOutdateMode
        {
            get => isOutdateMode;
            set
            {
                SetProperty(ref isOutdateMode, value);
                // Changing outdated mode forces multiple mode off, and that setter in turn clears
                // all selections.
                IsMultipleMode = false;
            }
        }

        private bool isUpdateAndFixMode = false;

        public bool IsUpdateAndFixMode
        {
            get => isUpdateAndFixMode;
            set
            {
                // Selections are cleared whichever way this flag changes, and entering this mode
                // also turns multiple mode off.
                SetProperty(ref isUpdateAndFixMode, value);
                CheckAvailableMode();
                if (value)
                {
                    IsMultipleMode = false;
                }
            }
        }

        /// <summary>
        /// Only deselects every component in Components; it changes no mode flags.
        /// </summary>
        private void CheckAvailableMode()
        {
            foreach (var component in Components)
            {
                component.IsSelected = false;
            }
        }

        private string keyword = string.Empty;

        public string Keyword
        {
            get => keyword;
            set
            {
                // Setting the keyword does not re-filter the lists. Search has to run afterwards
                // to refresh the views.
                keyword = value;
                OnPropertyChanged(nameof(Keyword));
            }
        }

        private bool? isAllSelected = false;

        /// <summary>
        /// 是否全选？
        /// </summary>
        public bool? IsAllSelected
        {
            get => isAllSelected;
            set
            {
                // The setter does not store the value directly; it goes through SetIsSelectedCore
                // so that the visible items follow it.
                SetIsSelectedCore(value);
            }
        }

        private bool isSettingAllSelected = false;

        /// <summary>
        /// The flag stays set for the whole loop, so the IsSelected change of each item does not
        /// recount the select-all state. Only true selects; false and null both deselect. The
        /// stored value is the one passed in, so null stays null.
        /// </summary>
        private void SetIsSelectedCore(bool? value)
        {
            isSettingAllSelected = true;
            CollectionViewSource viewSource = null;
            if (IsAvailableMode) { viewSource = EnabledComponentsViewSource; }
            else if (IsUnavailableMode) { viewSource = DisabledComponentsViewSource; }
            else if (IsOutdateMode) { viewSource = OutdateComponentsViewSource; }
            foreach (LocalComponentViewModel component in viewSource.View.OfType<LocalComponentViewModel>())
            {
                component.IsSelected = value == true;
            }
            isAllSelected = value;
            OnPropertyChanged(nameof(IsAllSelected));
            isSettingAllSelected = false;
        }

        public bool _isThreeState = false;

        public bool IsThreeState
        {
            get => _isThreeState;
            set => SetProperty(ref _isThreeState, value);
        }

        public ICommand SetSelectedEnableAllCommand { get; private set; } = null;

        /// <summary>
        /// The array is a snapshot, because enabling an item changes IsLocalEnable, which refreshes
        /// the disabled view during the loop. Items are enabled one at a time, and nc counts those
        /// whose call returned false. For example, three selected items with one failure show a
        /// single warning.
        /// </summary>
        private async void SetSelectedEnableAll()
        {
            var nc = 0;
            var disableComponents = DisabledComponentsViewSource.View.OfType<LocalComponentViewModel>().ToArray();
            foreach (var component in disableComponents.Where(i => i.IsSelected))
            {
                if (!await component.SetEnableCore())
                {
                    nc++;
                }
            }
            if (nc != 0)
            {
                NoticeHelper.ShowOk("警告", "某些项目可能因为某些原因导致设置失败");
            }
            // Resetting select-all also deselects the visible items in the current mode's list.
            IsAllSelected = false;
        }

        public ICommand SetSelectedDisableAllCommand { get; private set; } = null;

        private void SetSelectedDisableAll()
        {
            // A snapshot for the same reason: disabling an item refreshes the enabled view.
            var enabledComponents = EnabledComponentsViewSource.View.OfType<LocalComponentViewModel>().ToArray();
            foreach (var component in enabledComponents.Where(i => i.IsSelected))
            {
                component.SetDisableCore();
            }
            IsAllSelected = false;
        }

        public ICommand RefreshKeywordCommand { get; private set; } = null;

        private void RefreshKeyword()
        {
            Keyword = string.Empty;
            // Clears the keyword and then refreshes, so both lists show every item their other
            // conditions allow.
            Search();
        }

        public ICommand SearchCommand { get; private set; } = null;

        public void Search()
        {
            // The outdated view is not refreshed, because its filter does not use the keyword.
            EnabledComponentsViewSource.View.Refresh();
            DisabledComponentsViewSource.View.Refresh();
        }

        public ICommand GotoGalleryCommand { get; private set; } = null;

        #endregion 内容绑定属性

        #region 这里开始是IsEnable的特殊逻辑

        /// <summary>
        /// 由于有个提示框，可能导致修改了多个条目然后修改了很多条目的IsLocalEnable。
        /// </summary>
        private bool hasShown = false;

        /// <summary>
        /// 组件启用状态改变后，刷新列表
        /// </summary>
        private void Component_IsEnableChanged(object sender, PropertyChangedEventArgs e)
        {
            // The notice appears only once per view-model lifetime, so a bulk enable of ten items
            // shows it a single time.
            if (!hasShown)
            {
                NoticeHelper.ShowOk("组件配置已更新", "已成功修改该组件的载入状态，请自行重新打开PPT！");
            }
            hasShown = true;
            // Refreshing both views moves the changed item from one list to the other.
            EnabledComponentsViewSource.View.Refresh();
            DisabledComponentsViewSource.View.Refresh();
        }

        private void Component_IsSelectedChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isSettingAllSelected)
            {
                return;
            }
            // Maps the three-way result to the bound bool, where Mixed counts as true and also
            // turns on IsThreeState. For example, 2 of 5 selected gives Mixed, so IsAllSelected is
            // true and IsThreeState is true. 5 of 5 gives true with IsThreeState false, and 0 of 5
            // gives false.
            var ret = CheckIsAllSelected();
            isAllSelected = ret != MyComponentsViewModel.TriBool.False;
            OnPropertyChanged(nameof(IsAllSelected));
            if (ret == MyComponentsViewModel.TriBool.Mixed)
            {
                IsThreeState = true;
            }
            else
            {
                IsThreeState = false;
            }
        }

        /// <summary>
        /// 接收并区分消息
        /// </summary>
        /// <param name="message"></param>
        public void Receive(ComponentViewModelEditedEventArgs message)
        {
            // Message types other than these three are ignored.
            switch (message.Type)
            {
                case ComponentViewModelEditedEventArgs.ArgsType.AddNewComponent:
                    OnAddNewComponent(message);
                    break;

                case ComponentViewModelEditedEventArgs.ArgsType.Payed:
                    OnRefresh(message);
                    break;

                case ComponentViewModelEditedEventArgs.ArgsType.AllLoaded:
                    OnAllLoaded(message);
                    break;

                default:
                    break;
            }
        }

        private void OnAddNewComponent(ComponentViewModelEditedEventArgs e)
        {
            var hasContained = CheckHasContained(e.NewComponent);
            Logger.Trace($"MyComponentsViewModel.OnAddNewComponent: hasContained {hasContained} id {e.NewComponent.Id} name {e.NewComponent.Name}");
            // Ownership is decided against the current Components. A message that arrives before
            // LoadComponents has filled the list marks the item as not owned.
            e.NewComponent.IsOwned = hasContained;
        }

        private bool CheckHasContained(ComponentViewModel c)
        {
            // Two components count as the same only when their Id values are equal.
            return Components.Any(i => i.Id == c.Id);
        }

        private void OnRefresh(ComponentViewModelEditedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Result of CheckIsAllSelected, where Ture means every visible item is selected.
        /// </summary>
        public enum TriBool
        {
            False,
            Mixed,
            Ture,
        }

        private void OnAllLoaded(ComponentViewModelEditedEventArgs e)
        {
            // A message without a component list is ignored, and the owned flags are then left
            // unchanged.
            if (e.AllLoadedComponents == null)
            {
                return;
            }
            foreach (var vm in e.AllLoadedComponents)
            {
                var hasContained = CheckHasContained(vm);
                vm.IsOwned = hasContained;
            }
        }

        #endregion 这里开始是IsEnable的特殊逻辑
    }
}
