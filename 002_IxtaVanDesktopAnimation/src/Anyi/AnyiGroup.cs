/*
 * A named list of effects, one per section when built by the loader, with a copy constructor that
 * clones each effect.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Animation.Anyi
{
    public class AnyiGroup
    {
        public string Name { get; set; }

        public List<AnyiEffectBase> Effects { get; set; } = new List<AnyiEffectBase>();
        public AnyiGroup()
        {
            
        }

        public AnyiGroup(AnyiGroup source)
        {
            this.Name = source.Name;
            foreach (var item in source.Effects)
            {
                // Effects are copied through Clone, and the base Clone throws
                // NotSupportedException. Every effect in a copied group therefore needs a type
                // that overrides Clone.
                this.Effects.Add(item.Clone() as AnyiEffectBase);
            }
        }
    }
}
