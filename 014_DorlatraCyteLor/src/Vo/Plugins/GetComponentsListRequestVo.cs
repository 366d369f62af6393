/*
 * Paged and sorted component-list request. The page values become strings, and the keyword and
 * group filters are optional properties set after construction.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetComponentsListRequestVo : WithTokenRequestVo
    {
        public GetComponentsListRequestVo(string token, int currentPage, int pageSize, string sortType) :
            base(token)
        {
            // Both page values are stored as strings, so currentPage 2 is sent as "2", not 2.
            this.CurrentPage = currentPage.ToString();
            this.PageSize = pageSize.ToString();
            this.SortType = sortType;
        }

        [JsonProperty("currentPage")] public string CurrentPage { get; set; }

        [JsonProperty("pageSize")] public string PageSize { get; set; }

        [JsonProperty("sortType")] public string SortType { get; set; }

        /// <summary>
        /// The constructor never sets Keyword or GroupType, so they stay null unless the caller
        /// assigns them.
        /// </summary>
        [JsonProperty("keyword")] public string Keyword { get; set; }

        [JsonProperty("groupType")] public string GroupType { get; set; }
    }
}
