/*
 * Request for a page of components, with paging values kept as strings. sortType takes a code such
 * as PluginsSortTypeEnum.MoreGet. Keyword and GroupType stay null unless set, and ParameterHelper
 * skips nulls, so (t, 2, 20, "MORE_GET") yields only currentPage=2, pageSize=20 and
 * sortType=MORE_GET besides the token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetComponentsListRequestVo : WithTokenRequestVo
    {
        [JsonProperty("currentPage")]
        public string CurrentPage { get; set; }
        [JsonProperty("pageSize")]
        public string PageSize { get; set; }
        [JsonProperty("sortType")]
        public string SortType { get; set; }
        [JsonProperty("keyword")]
        public string Keyword { get; set; }
        [JsonProperty("groupType")]
        public string GroupType { get; set; }

        public GetComponentsListRequestVo(string token, int currentPage, int pageSize, string sortType) : base(token)
        {
            CurrentPage = currentPage.ToString();
            PageSize = pageSize.ToString();
            SortType = sortType;
        }
    }
}
