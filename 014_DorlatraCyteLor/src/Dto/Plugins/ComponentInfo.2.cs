using Newtonsoft.Json;
using System;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class ComponentInfo
    {
        [JsonProperty("pluginId")]
        public int PluginId { get; set; }
        [JsonProperty("pluginName")]
        public string PluginName { get; set; }
        [JsonProperty("state")]
        public string State { get; set; }
        [JsonProperty("introduce")]
        public string Intro { get; set; }
        [JsonProperty("icon")]
        public string Icon { get; set; }
        [JsonProperty("pluginType")]
        public string PluginType { get; set; }
        [JsonProperty("starsCoin")]
        public double StarsCoin { get; set; }
        [JsonProperty("starsStone")]
        public double StarsStone { get; set; }
        [JsonProperty("intro")]
        public string Description { get; set; }
        [JsonProperty("pluginGroup")]
        public int? PluginGroup { get; set; }
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("createUserId")]
        public string CreateUserId { get; set; }
        [JsonProperty("createTime")]
        public DateTime? CreateTime { get; set; }
        [JsonProperty("updateTime")]
        public DateTime UpdateTime { get; set; }
        [JsonProperty("version")]
        public string Version { get; set; }
        [JsonProperty("lastPluginVersion")]
        public string LastPluginVersion { get; set; }
        [JsonProperty("showVideo")]
        public string ShowVideo { get; set; }
        [JsonProperty("coverImgUrl")]
        public string CoverImgUrl { get; set; }
        [JsonProperty("coverImgLink")]
        public string CoverImgLink { get; set; }
    }
}
