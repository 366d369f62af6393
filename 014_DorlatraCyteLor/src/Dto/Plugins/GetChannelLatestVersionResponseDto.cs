/*
 * Carries the result of a channel latest-version check: the newest version string, its download
 * link, and an integer update state.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    /// <summary>
    /// UpdateState is a plain int, so codes beyond those documented still deserialize without
    /// error.
    /// </summary>
    public class GetChannelLatestVersionResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 最新版本号
        /// </summary>
        [JsonProperty("latestVersion")]
        public string LatestVersion { get; set; }

        /// <summary>
        /// 下载链接
        /// </summary>
        [JsonProperty("downloadUrl")]
        public string DownloadUrl { get; set; }

        /// <summary>
        /// 更新状态
        ///   0代表非最新, 1代表最新，10009代表全量用户升级
        /// </summary>
        [JsonProperty("updateState")]
        public int UpdateState { get; set; }
    }
}
