/*
 * Keeps paged component search results and caches one result object per search, keyed by keyword,
 * sort type and group type. SearchResultCache.Get finds or creates a SearchResult and starts its
 * first page load without waiting for it. Each later AppendNextPage call requests 30 rows at the
 * current PageIndex, drops rows without a Url, announces each new ComponentViewModel on the event
 * bus and appends it to ComponentsInGallery. Total, PageIndex and the IsEmpty, IsError and
 * HasMoreComponentsInGallery flags are shared state the view binds to. After a failed request,
 * paging stops until RefreshCommand clears IsError.
 */
using IxtaVan.ComponentMarket.Events;
using IxtaVan.Core;
using System;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxtaVan.ComponentMarket.Utils;
using IxtaVan.ComponentMarket.Helpers;
using ServiceLocator;

namespace IxtaVan.ComponentMarket.ViewModels
{
    /// <summary>
    /// 该对象类用来存放某一component的分页搜索结果
    /// 
    /// 仓库页获取的数据需要处理之后才能显示，有些关键字、业务场景需要特殊处理才能显示正确内容。
    /// 
    /// comp数量 != total数量
    /// </summary>
    public class SearchResult : ObservableObject
    {
        public ObservableCollection<ComponentViewModel> ComponentsInGallery { get; set; } = new ObservableCollection<ComponentViewModel>();
        // 总数
        public int Total { get; private set; } = -1;

        /// <summary>
        /// 1-based number of the page the next request asks for; it advances after each page that
        /// returned rows, even when none of them was usable.
        /// </summary>
        public int PageIndex { get; private set; }  = 1;

        public string SortType { get; private set; } = "UPDATE_TIME";
        public string Keyword { get; private set; }

        public string GroupType { get; private set; }

        // 如果componetsInGallery中comp总数less than total
        // 需要显示加载更多
        private bool hasMoreItems = false;

        /// <summary>
        /// Recomputed at the start of every AppendNextPage, so a true set from outside only lets
        /// that call reach the Total check.
        /// </summary>
        public bool HasMoreComponentsInGallery
        {
            get { return hasMoreItems; }
            set
            {
                SetProperty(ref hasMoreItems, value);
            }
        }

        // 发生错误——设计理念类似ListView的VSM
        // 搜索无错误、组件为0——EMPTY
        // 搜索有错误——ERROR

        // IsEmpty代表组件数量为0
        private bool isEmpty = false;
        public bool IsEmpty
        {
            get { return isEmpty; }
            set
            {
                SetProperty(ref isEmpty, value);
            }
        }

        private bool isError = false;
        public bool IsError
        {
            get { return isError; }
            set
            {
                SetProperty(ref isError, value);
            }
        }

        public ICommand RefreshCommand { get; private set; }

        public SearchResult(string keyword, string sortType, string groupType)
        {
            Keyword = keyword;
            SortType = sortType;
            GroupType = groupType;

            // Clearing IsError is what lets AppendNextPage run again; the returned task is
            // discarded, so the outcome shows only through the flags and notices.
            RefreshCommand = new RelayCommand(() =>
            {
                IsError = false;
                HasMoreComponentsInGallery = true;
                AppendNextPage();
            });
        }

        // 每次只负责增加页 
        private bool isRunning = false;
        /// <summary>
        /// isRunning keeps overlapping calls from requesting the same PageIndex twice; every early
        /// return resets it, otherwise all later loads would be skipped.
        /// </summary>
        public async Task AppendNextPage()
        {
            // 如果出现错误则需要人力去点击（刷新）
            if (IsError)
            {
                return;
            }

            if (isRunning)
            {
                return;
            }

            isRunning = true;

            HasMoreComponentsInGallery = UpdateHasMoreComponentsInGallery();

            // 未与出MoreComponents时不能添加

            if (!HasMoreComponentsInGallery)
            {
                Logger.Info($"SearchResult.AppendNextPage: {this} hasMoreComponetsInGallery {HasMoreComponentsInGallery}");
                isRunning = false;
                return;
            }

            var result = await GetNextPageResult();

            // On failure, IsEmpty is cleared so the view shows the error state rather than the
            // empty state.
            if (!result.Success)
            {
                Logger.Error($"SearchResult.AppendNextPage: {this} dto {result.Message}");
                ComponentMarketEventArgs.SendNotice("查询结果失败", result.Message);
                IsError = true;
                IsEmpty = false;
                HasMoreComponentsInGallery = false;
                isRunning = false;
                return;
            }//Failed

            IsError = false;

            Total = (int)result.Total;

            if (result.Rows == null)
            {
                Logger.Warn($"SearchResult.AppendNextPage: {this} dto.rows is null");
                isRunning = false;
                return;
            }

            result.Rows = result.Rows.Where(i => !string.IsNullOrWhiteSpace(i.Url)).ToArray();

            // A page whose rows all lack a Url counts as an empty search only while the gallery
            // holds no items, and PageIndex moves on past that page.
            if (result.Rows.Length == 0)
            {
                Logger.Warn($"SearchResult.AppendNextPage: {this} dto.rows length is 0");

                ComponentMarketEventArgs.SendNotice("消息", "无法搜索到相应内容……");
                IsEmpty = ComponentsInGallery.Count == 0;
                PageIndex++;
                HasMoreComponentsInGallery = UpdateHasMoreComponentsInGallery();
                isRunning = false;
                return;
            }

            // With fewer than 30 results in all, the first page holds everything, e.g. Total 25
            // gives one page and no load-more.
            if (Total < 30)
                HasMoreComponentsInGallery = false;


            PageIndex++;

            var eb = IocHelper.GetEventBus();

            // The event is sent before the item is added to the collection, so listeners see each
            // view model before the gallery shows it.
            foreach (var item in result.Rows)
            {
                // 数据里面可能存在没有url的项 -> 无法加载的项
                if (!string.IsNullOrWhiteSpace(item.Url))
                {
                    var cvm = new ComponentViewModel(item);

                    var t = new ComponentViewModelEditedEventArgs(cvm);
                    eb.Send(t, nameof(ComponentViewModelEditedEventArgs));

                    ComponentsInGallery.Add(cvm);
                }
            }

            isRunning = false;
        }

        public bool UpdateHasMoreComponentsInGallery()
        {
            // Total < 0  说明还未获取一页数据
            if (Total < 0)
                return true;

            // PageIndex - 1 pages are already loaded: with Total 75, PageIndex 3 gives 60 < 75
            // (more to load), and PageIndex 4 gives 90 >= 75 (done).
            if ((PageIndex - 1) * 30 >= Total)
                return false;

            return true;
        }

        private async Task<Dorlatra.CyteLor.Dto.Plugins.GetComponentsListResponseDto> GetNextPageResult()
        {
            // The page size of 30 here must match the 30 used in AppendNextPage and
            // UpdateHasMoreComponentsInGallery.
            var qreq = new Dorlatra.CyteLor.Vo.Plugins.GetComponentsListRequestVo(
            UserInfoHelper.GetToken(), PageIndex, 30, SortType)
            { Keyword = Keyword, GroupType = GroupType};

            return await Dorlatra.CyteLor.API.API.GetComponentsList(qreq);
        }

        // 返回一个表示当前SearchResult的唯一值(为缓存机制服务)
        // SearchResultCache: ConcurrentDictionary<string, SearchResult>
        // 例：若当前SearchResult是在搜索'颜色选择器'次类型为'UPDATE_TIME'时产生的
        // GetHashKey 应返回"keyword颜色选择器sortTypeUPDATE_TIMEgroupType"
        public override int GetHashCode()
        {
            // Built from the same string the cache uses as its key, so two results for the same
            // search have equal hash codes.
            return GetHashKey(Keyword, SortType, GroupType).GetHashCode();
        }

        public override string ToString()
        {
            return $"keyword {Keyword} sortType {SortType} groupType {GroupType} total {Total} pageIndex {PageIndex}";
        }


        // KetHash键值生成方法
        public static string GetHashKey(string keyword, string sortType, string groupType)
        {
            // Null parts concatenate as empty text: keyword "button", sort "UPDATE_TIME" and an
            // empty group give "keywordbuttonsortTypeUPDATE_TIMEgroupType".
            return "keyword" + keyword + "sortType" + sortType + "groupType" + groupType;
        }
    }

    public class SearchResultCache : System.Collections.Concurrent.ConcurrentDictionary<string, SearchResult>
    {
        /// <summary>
        /// Only creates missing entries, so an existing result keeps its loaded pages; unlike Get,
        /// it starts no load.
        /// </summary>
        public void Upsert(string keyword, string sortType, string groupType)
        {
            string key = SearchResult.GetHashKey(keyword, sortType, groupType);

            // 是否需要添加

            if (ContainsKey(key))
                return;

            SearchResult newItem = new SearchResult(keyword, sortType, groupType);

            TryAdd(key, newItem);

            return;
        }

        // 复用缓存策略
        // groupType < 0 则不作处理

        public async Task<SearchResult> Get(string keyword, string sortType, int groupType)
        {
            // A negative groupType maps to an empty group: -1 gives "" and 3 gives "3".
            var groupTypeString = groupType.ToString();

            if (groupType < 0)
                groupTypeString = string.Empty; // 不作处理

            string key = SearchResult.GetHashKey(keyword, sortType, groupTypeString);

            if (ContainsKey(key))
                return this[key];

            // The first page load starts before the entry is added, and the caller gets the object
            // back at once, with Total -1 and an empty collection until the page arrives.
            SearchResult newItem = new SearchResult(keyword, sortType, groupTypeString);

            // 搜索(异步)
            _ = newItem.AppendNextPage();

            TryAdd(key, newItem);

            return newItem;
        }

        /// <summary>
        /// Default search: empty keyword, sorted by UPDATE_TIME, with no group.
        /// </summary>
        public async Task<SearchResult> Get()
        {
            // 默认策略
            var result = await Get(string.Empty, "UPDATE_TIME", -1);
            return result;
        }
    }
}
