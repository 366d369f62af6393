/*
 * Latest version check for a channel: version string, download link and update state, read from
 * inside a data object by the converter.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class GetChannelLatestVersionResponseDto : BaseResponseDto
    {
        /// <summary>
        /// With non-object data, these stay null and zero.
        /// </summary>
        [JsonProperty("latestVersion")]
        public string LatestVersion { get; set; }
        [JsonProperty("downloadUrl")]
        public string DownloadUrl { get; set; }
        /// <summary>
        /// 1未更新 2已更新 3强制更新
        /// </summary>
        [JsonProperty("updateState")]
        public int UpdateState { get; set; }
    }
}
