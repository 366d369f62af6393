/*
 * Request for a page of pro plugins. Unlike GetComponentsListRequestVo, paging stays int, so JSON
 * carries numbers while ParameterHelper writes their ToString form.
 */
using Dorlatra.CyteLor.Enums;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class GetProPluginsListRequestVo : WithTokenRequestVo
    {
        /// <summary>
        /// 页码
        /// </summary>
        [JsonProperty("currentPage")]
        public int CurrentPage { get; set; }
        /// <summary>
        /// 页尺
        /// </summary>
        [JsonProperty("pageSize")]
        public int PageSize { get; set; }

        public GetProPluginsListRequestVo(string token, int currentPage, int pageSize) : base(token) {
            CurrentPage = currentPage;
            PageSize = pageSize;
        }
    }
}
