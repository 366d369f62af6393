/*
 * Holds one marketplace component as the server sends it, mapped from camelCase JSON keys by
 * Newtonsoft.Json attributes, and the other plugin responses here carry it singly or in arrays.
 * The C# names do not always follow the keys: Intro reads "introduce" while Description reads
 * "intro", so renaming a JsonProperty by the property name alone would swap the two texts.
 */
using System;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    /// <summary>
    /// Settable properties with no validation; PluginId defaults to 0 when absent, while
    /// PluginGroup is int? so a missing or null group stays null. Prices are double, so coin and
    /// stone amounts carry binary rounding.
    /// </summary>
    public class ComponentInfo
    {
        /// <summary>
        /// 组件ID
        /// </summary>
        [JsonProperty("pluginId")]
        public int PluginId { get; set; }

        /// <summary>
        /// 组件名称
        /// </summary>
        [JsonProperty("pluginName")]
        public string PluginName { get; set; }

        /// <summary>
        /// 组件状态
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// 组件简介
        /// </summary>
        [JsonProperty("introduce")]
        public string Intro { get; set; }

        /// <summary>
        /// 图标地址
        /// </summary>
        [JsonProperty("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// 扩展类型 extend扩展, recipe配方
        /// </summary>
        [JsonProperty("pluginType")]
        public string PluginType { get; set; }

        /// <summary>
        /// 星币 购买价格
        /// </summary>
        [JsonProperty("starsCoin")]
        public double StarsCoin { get; set; }

        /// <summary>
        /// 星钻 购买价格
        /// </summary>
        [JsonProperty("starsStone")]
        public double StarsStone { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        [JsonProperty("intro")]
        public string Description { get; set; }

        /// <summary>
        /// 类型ID
        /// </summary>
        [JsonProperty("pluginGroup")]
        public int? PluginGroup { get; set; }

        /// <summary>
        /// 访问路径
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// The creator id is text, unlike the numeric PluginId.
        /// </summary>
        [JsonProperty("createUserId")]
        public string CreateUserId { get; set; }

        /// <summary>
        /// Nullable, so a JSON null or a missing createTime leaves null instead of failing.
        /// </summary>
        [JsonProperty("createTime")]
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// Not nullable, unlike CreateTime: a JSON null here makes Newtonsoft.Json throw, and a
        /// missing key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("updateTime")]
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Versions are kept as raw strings, so ordering them needs parsing first.
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("lastPluginVersion")]
        public string LastPluginVersion { get; set; }

        /// <summary>
        /// Kept as a plain string like Icon and Url, with no Uri checking on deserialization.
        /// </summary>
        [JsonProperty("showVideo")]
        public string ShowVideo { get; set; }

        /// <summary>
        /// 封面图片链接
        /// </summary>
        [JsonProperty("coverImgUrl")]
        public string CoverImgUrl { get; set; }

        /// <summary>
        /// 封面图片跳转链接
        /// </summary>
        [JsonProperty("coverImgLink")]
        public string CoverImgLink { get; set; }
    }
}
