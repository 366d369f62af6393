/*
 * Loads paid components from the service 30 at a time and appends them to an observable gallery
 * collection. AppendNextPageAsync is the one loading path: it checks the error and busy flags and
 * HasMorePages, calls DoHttpRequest for the current page, then updates the total, the empty and
 * error flags and the page index. Each kept row becomes a ComponentViewModel that is sent on the
 * event bus before it is added. RefreshCommand clears the error state and starts the same path
 * again.
 */
using IxtaVan.ComponentMarket.Events;
using IxtaVan.ComponentMarket.ViewModels;
using IxtaVan.Core;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Vo.Plugins;
using ServiceLocator;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ComponentMarket.Search
{
    internal class ProSearchResult : ObservableObject
    {
        private ObservableCollection<ComponentViewModel> _componentsInGallery = new ObservableCollection<ComponentViewModel>();
        public ObservableCollection<ComponentViewModel> ComponentsInGallery
        {
            get { return _componentsInGallery; }
            set { _componentsInGallery = value; }
        }

        /// <summary>
        /// Stays -1 until a successful response arrives, and HasMorePages reads -1 as meaning more
        /// pages exist, so the first load always goes ahead.
        /// </summary>
        private int _total = -1;
        public int GetTotal()
        {
            return this._total;
        }

        private void SetTotal(int value)
        {
            this._total = value;
        }

        /// <summary>
        /// The page number sent with the next request; it starts at 1 and goes up by one after each
        /// page that returned rows, even when none of them was usable.
        /// </summary>
        private int _currentPage = 1;
        public int GetPageIndex()
        {
            return this._currentPage;
        }

        private void SetPageIndex(int value)
        {
            this._currentPage = value;
        }

        #region current status

        private string _currentOrderbyFieldName = "UPDATE_TIME";
        public string GetSortField()
        {
            return this._currentOrderbyFieldName;
        }

        private void SetSortField(string value)
        {
            this._currentOrderbyFieldName = value;
        }

        private string _currentKeywords;
        public string GetKeyword()
        {
            return this._currentKeywords;
        }

        private void SetKeyword(string value)
        {
            this._currentKeywords = value;
        }

        private bool _hasMoreComponentsInGallery;
        public bool HasMoreComponentsInGallery
        {
            get => this._hasMoreComponentsInGallery;
            set => SetProperty(ref this._hasMoreComponentsInGallery, value);
        }

        private bool _isEmpty;
        public bool IsEmpty
        {
            get => this._isEmpty;
            set => SetProperty(ref this._isEmpty, value);
        }

        private bool _isError;
        public bool IsError
        {
            get => this._isError;
            set => SetProperty(ref this._isError, value);
        }

        /// <summary>
        /// Set on entry to AppendNextPageAsync and cleared on every return path after that, so
        /// overlapping calls return at once instead of requesting the same page twice.
        /// </summary>
        private bool _isLoadMorePluginLocker;

        public ICommand RefreshCommand { get; private set; }

        #endregion

        public ProSearchResult()
        {
            this.RefreshCommand = new RelayCommand(this.RefreshNewData);
        }

        /// <summary>
        /// IsError must be cleared first, because AppendNextPageAsync returns immediately while it
        /// is true; the task is discarded, so the command does not wait for the load.
        /// </summary>
        private void RefreshNewData()
        {
            this.IsError = false;
            this.HasMoreComponentsInGallery = true;
            _ = this.AppendNextPageAsync();
        }

        public async Task AppendNextPageAsync()
        {
            // After a failed request, loading stays stopped until RefreshCommand clears the flag.
            if (this.IsError)
            {
                return;
            }

            if (this._isLoadMorePluginLocker)
            {
                return;
            }
            this._isLoadMorePluginLocker = true;

            this.HasMoreComponentsInGallery = this.HasMorePages();
            if (!this.HasMoreComponentsInGallery)
            {
                Logger.Info($"{nameof(ProSearchResult)}.AppendNextPage: {this} hasMoreComponetsInGallery {this.HasMoreComponentsInGallery}");
                this._isLoadMorePluginLocker = false;
                return;
            }

            GetProPluginsListResponseDto dto = await this.DoHttpRequest();
            if (!dto.Success)
            {
                Logger.Error($"{nameof(ProSearchResult)}.AppendNextPage: {this} dto {dto.Message}");
                ComponentMarketEventArgs.SendNotice("查询结果失败", dto.Message);
                this.IsError = true;
                this.IsEmpty = false;
                this.HasMoreComponentsInGallery = false;
                this._isLoadMorePluginLocker = false;
                return;
            }

            this.IsError = false;
            // The total is stored before the rows are checked, so HasMorePages uses it even when
            // Rows is null.
            this.SetTotal(dto.Total);
            if (dto.Rows == null)
            {
                Logger.Warn($"{nameof(ProSearchResult)}.AppendNextPage: {this} dto.rows is null");
                this._isLoadMorePluginLocker = false;
                return;
            }
            // Rows with a blank Url are dropped; a page where every row is blank counts as an empty
            // result only while the gallery holds no items, and the page index moves past it.
            dto.Rows = dto.Rows.Where(i => !string.IsNullOrWhiteSpace(i.Url)).ToArray();
            if (dto.Rows.Length == 0)
            {
                Logger.Warn($"{nameof(ProSearchResult)}.AppendNextPage: {this} dto.rows length is 0");
                ComponentMarketEventArgs.SendNotice("消息", "无法搜索到相应内容……");
                this.IsEmpty = this.ComponentsInGallery.Count == 0;
                this.SetPageIndex(this.GetPageIndex() + 1);
                this.HasMoreComponentsInGallery = this.HasMorePages();
                this._isLoadMorePluginLocker = false;
                return;
            }

            // A total below 30 fits in one page; for example, a total of 12 ends loading after
            // this page.
            if (this.GetTotal() < 30)
            {
                this.HasMoreComponentsInGallery = false;
            }
            this.SetPageIndex(this.GetPageIndex() + 1);

            IEventBus bus = IocHelper.GetEventBus();
            foreach (ComponentInfo component in dto.Rows)
            {
                if (string.IsNullOrWhiteSpace(component.Url))
                {
                    continue;
                }
                ComponentViewModel viewModel = new ComponentViewModel(component);
                ComponentViewModelEditedEventArgs args = new ComponentViewModelEditedEventArgs(viewModel);
                // Each item is announced on the bus before it joins the collection.
                bus.Send(args, "ComponentViewModelEditedEventArgs");
                this.ComponentsInGallery.Add(viewModel);
            }

            this._isLoadMorePluginLocker = false;
        }

        /// <summary>
        /// The request uses the token of the UserInfo taken from the container, the current page
        /// index and a page size of 30.
        /// </summary>
        private async Task<GetProPluginsListResponseDto> DoHttpRequest()
        {
            GetProPluginsListRequestVo requestVo = new GetProPluginsListRequestVo(
                IocHelper.GetStorageService().Get<UserInfo>().Token,
                this.GetPageIndex(),
                30);
            var response = await API.GetProPluginsList(requestVo);
            return response;
        }

        /// <summary>
        /// The check passes while (page index - 1) × 30 is below the total; for example, page 2 with a
        /// total of 100 gives 30 &lt; 100, which is true.
        /// </summary>
        public bool HasMorePages()
        {
            if (this.GetTotal() < 0)
            {
                return true;
            }
            if ((this.GetPageIndex() - 1) * 30 < this.GetTotal())
            {
                return true;
            }

            return false;
        }
    }
}
