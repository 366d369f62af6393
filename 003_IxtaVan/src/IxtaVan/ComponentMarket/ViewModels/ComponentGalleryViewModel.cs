/*
 * Keeps the state behind a component marketplace browser: sort orders, category groups, a search
 * keyword and the current result set. Picking a sort order or a group re-runs the search through
 * the shared result cache. Every result assigned to CurrentSearchResult is published on the event
 * bus. Category groups come from the service through a one-day MemoryCache entry, and a fixed list
 * stands in when the call fails. The constructor starts two loads without awaiting them, and the
 * first full search runs once both selections are set.
 */
using IxtaVan.ComponentMarket.Events;
using IxtaVan.Core;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Enums;
using Dorlatra.CyteLor.Vo.Plugins;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;
using System.Windows.Input;

namespace IxtaVan.ComponentMarket.ViewModels
{
    public class ComponentGalleryViewModel : ObservableObject
    {
        private bool hasMoreComponentsInGallery;

        public bool HasMoreComponentsInGallery    //能否加载更多组件
        {
            get => hasMoreComponentsInGallery;
            set => SetProperty(ref hasMoreComponentsInGallery, value);
        }

        private string searchKeyword;

        public string SearchKeyword
        {
            get => searchKeyword;
            set => SetProperty(ref searchKeyword, value);
        }

        private ObservableCollection<PluginsSortType> sortTypes;

        public ObservableCollection<PluginsSortType> SortTypes
        {
            get => sortTypes;
            set => SetProperty(ref sortTypes, value);
        }

        private PluginsSortType selectedSortType;

        public PluginsSortType SelectedSortType
        {
            get => selectedSortType;
            set => SetProperty(ref selectedSortType, value);
        }

        private ObservableCollection<PluginGroupInfo> groupTypes;

        public ObservableCollection<PluginGroupInfo> GroupTypes
        {
            get => groupTypes;
            set => SetProperty(ref groupTypes, value);
        }

        private PluginGroupInfo selectedGroupType;

        public PluginGroupInfo SelectedGroupType
        {
            get => selectedGroupType;
            set => SetProperty(ref selectedGroupType, value);
        }

        private SearchResult currentSearchResult;

        public SearchResult CurrentSearchResult
        {
            get => currentSearchResult;
            set
            {
                // The value is stored and announced here. The event is then sent even when the
                // same result is assigned again. The value must not be null, because its
                // ComponentsInGallery is read for the event.
                currentSearchResult = value;
                OnPropertyChanged(nameof(CurrentSearchResult));
                ServiceLocator.IocHelper.GetEventBus().Send(new ComponentViewModelEditedEventArgs(value.ComponentsInGallery), token: nameof(ComponentViewModelEditedEventArgs));
            }
        }

        public ICommand SearchCommand { get; private set; }

        public ICommand RefreshKeywordCommand { get; private set; }

        private readonly SearchResultCache cache;

        public ComponentGalleryViewModel()
        {
            sortTypes = new ObservableCollection<PluginsSortType>();
            cache = new SearchResultCache();

            // Both commands run async void methods, so a command returns before its results
            // arrive.
            SearchCommand = new RelayCommand(Search);
            RefreshKeywordCommand = new RelayCommand(RefreshKeyword);

            // This call is not awaited. It shows the cache's default result, while the sort list
            // below is filled at the same time.
            BindSortAndGroupTypesAsyncAwait();
            SortTypes = new ObservableCollection<PluginsSortType>
            {
                PluginsSortTypes.UpdateTime,
                PluginsSortTypes.MoreGet,
                PluginsSortTypes.FreeFirst,
                PluginsSortTypes.StoneFirst,
                PluginsSortTypes.CoinFirst,
                PluginsSortTypes.ProComponentsFirst
            };
            // This raises a "Selected" change. SelectedGroupType is still null here, so
            // OnPropertyChanged does not search yet.
            SelectedSortType = SortTypes.FirstOrDefault();
            // This call is not awaited. When it sets SelectedGroupType, the override runs the
            // first search with both selections present.
            GetGroupTypesAsyncAwait();
        }

        private async void BindSortAndGroupTypesAsyncAwait()
        {
            CurrentSearchResult = await cache.Get();
        }

        private async Task GetGroupTypesAsyncAwait() //获得组件类型
        {
            var r = await GetPluginGroup();
            // A null response means the service call failed. The four built-in groups are used
            // instead, led by the Id -1 entry.
            if (r == null)
            {
                GroupTypes = new ObservableCollection<PluginGroupInfo>
                {
                    new PluginGroupInfo(){Id=-1,Name="全部"},
                    new PluginGroupInfo(){Id=1,Name="动画"},
                    new PluginGroupInfo(){Id=2,Name="文稿"},
                    new PluginGroupInfo(){Id=3,Name="图形"}
                };
            }
            else
            {
                // The Id -1 entry always comes first, so it is the default selection. The
                // service's groups are appended after it.
                GroupTypes = new ObservableCollection<PluginGroupInfo> { new PluginGroupInfo() { Id = -1, Name = "全部" } };
                if (r.Data != null)
                {
                    foreach (var a in r.Data)
                    {
                        GroupTypes.Add(a);
                    }
                }
            }
            SelectedGroupType = GroupTypes.FirstOrDefault();
        }

        async Task<GetPluginGroupResponseDto> GetPluginGroup()
        {
            string key = "getplugingroup";
            // MemoryCache.Default is shared across the whole process. Any caller using this key
            // reuses the stored response until it expires.
            if (MemoryCache.Default.Contains(key))
                return MemoryCache.Default.Get(key) as GetPluginGroupResponseDto;
            var output = await API.GetPluginGroup(new GetPluginGroupRequestVo(ServiceLocator.IocHelper.GetStorageService().Get<UserInfo>().Token));
            if (!output.Success)
            {
                Logger.Error($"ComponentGalleryViewModel.GetGroupTypes: API.GetPluginGroup {output.Message}");
                ComponentMarketEventArgs.SendError("无法获得组件分组列表", output.Message);
                // Failed responses are never cached, so the next call tries the service again.
                return null;
            }
            // The expiry is absolute, one day after the first successful call, no matter how often
            // the entry is read.
            MemoryCache.Default.Set(key, output, DateTimeOffset.Now.AddDays(1));
            return output;
        }

        public async void Search()
        {
            // This returns quietly until both the sort list and the group list have supplied a
            // selection.
            if (SelectedSortType == null || SelectedGroupType == null)
                return;
            CurrentSearchResult = await cache.Get(SearchKeyword, SelectedSortType.Enum, SelectedGroupType.Id);
        }

        public void RefreshKeyword()
        {
            // SearchKeyword does not start with "Selected", so clearing it starts no search of its
            // own. Only the explicit call below searches.
            SearchKeyword = string.Empty;
            Search();
        }

        public async void AppendNextPage()
        {
            if (CurrentSearchResult != null)
                await CurrentSearchResult.AppendNextPage();
        }

        protected override async void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // This runs for every property change, but only names starting with "Selected" trigger
            // a search. Because SetProperty raises a change only when the value differs, picking
            // the current item again does not search.
            if (e.PropertyName.StartsWith("Selected") && SelectedGroupType != null && SelectedSortType != null)
            {
                CurrentSearchResult = await cache.Get(SearchKeyword, SelectedSortType.Enum, SelectedGroupType.Id);
            }
        }
    }
}
