/*
 * An effect that combines child effects, each paired with a parameter string, under a shared
 * parameter list. Its Type is set to ComboWrap.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace IxtaVan.Desktop.Animation.Anyi
{
    public class ComboWrapEffect : AnyiEffectBase
    {
        public List<string> Parameters { get; set; } = new List<string>();
        public List<ComboWrapItem> Items { get; set; } =
        new List<ComboWrapItem>();

        public ComboWrapEffect() : base()
        {
            this.Type = AnyiEffectType.ComboWrap;
        }
    }
    public class ComboWrapItem
    {
        public string Parameters { get; set; }

        public AnyiEffectBase AnyiEffect { get; set; }
    }
}
