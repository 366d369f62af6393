/*
 * Maps a JSON object whose "component" property holds the component settings.
 */
using Newtonsoft.Json;

namespace IxtaVan.Desktop.Ribbon.Plugin
{
    public class ComponentConfigJson
    {
        [JsonProperty("component")]
        public Component Component { get; set; }
    }
}
