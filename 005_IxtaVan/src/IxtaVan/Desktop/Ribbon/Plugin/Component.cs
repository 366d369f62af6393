/*
 * Holds a component's entry point, read from the JSON "entry_point" property.
 */
using Newtonsoft.Json;

namespace IxtaVan.Desktop.Ribbon.Plugin
{
    public class Component
    {
        [JsonProperty("entry_point")]
        public string EntryPoint { get; set; }
    }
}
