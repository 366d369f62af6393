/*
 * Keeps a single ProSearchResult, created once in the constructor, and RefreshSearch asks it to
 * load the next page of results.
 */
using ComponentMarket.Search;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ComponentMarket.Gallery 
{
    internal class SearchViewModel : ObservableObject 
    {
        private ProSearchResult currentSearchResult;
        public ProSearchResult CurrentSearchResult => currentSearchResult;

        public SearchViewModel()
        {
            this.currentSearchResult = new ProSearchResult();
        }

        /// <summary>
        /// Async void, so callers cannot await it; a repeat call while a load is running returns
        /// early because of the result's own loading flag.
        /// </summary>
        public async void RefreshSearch() 
        {
            if (this.CurrentSearchResult != null) 
            {
                await this.CurrentSearchResult.AppendNextPageAsync();
            }
        }
    }
}
