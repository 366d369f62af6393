/*
 * Paged request for the Pro plugin list, carrying the token, the page number and the page size.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetProPluginsListRequestVo : WithTokenRequestVo
    {
        public GetProPluginsListRequestVo(string token, int currentPage, int pageSize) :
            base(token)
        {
            // Unlike the component-list request, these page values stay ints, so they serialize as
            // JSON numbers: 1, not "1".
            this.CurrentPage = currentPage;
            this.PageSize = pageSize;
        }

        [JsonProperty("currentPage")] public int CurrentPage { get; set; }

        [JsonProperty("pageSize")] public int PageSize { get; set; }
    }
}
