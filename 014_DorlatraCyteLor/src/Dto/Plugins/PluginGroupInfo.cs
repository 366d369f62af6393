using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    /// <summary>
    /// 组件类型
    /// </summary>
    public class PluginGroupInfo
    {
        /// <summary>
        /// 组件类型ID
        /// </summary>
        [JsonProperty("code")]
        public int Id { get; set; }

        /// <summary>
        /// 组件类型名称
        /// </summary>
        [JsonProperty("text")]
        public string Name { get; set; }
    }
}
