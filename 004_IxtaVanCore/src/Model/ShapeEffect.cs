/*
 * Pairs a shape ID with effect information, and separately a live shape with its animation
 * effects. Delay reads the first effect's trigger delay and writes one value to every effect. When
 * the effects have different delays, only the first one's delay is reported.
 */
using IxtaVan.Core.Animation;
using Microsoft.Office.Interop.PowerPoint;
using EffectInformation = IxtaVan.Core.Animation.EffectInformation;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Core.Model
{
    public class ShapeEffectRawPair
    {
        public int ShapeId { get; private set; }
        public EffectInformation EffectInformation { get; private set; }

        public ShapeEffectRawPair(int shapeId, EffectInformation effectInformation)
        {
            ShapeId = shapeId;
            EffectInformation = effectInformation;
        }
    }

    public class ShapeEffectsPair
    {
        public Shape Shape { get; set; }
        public IEnumerable<Effect> Effects { get; set; }

        public float Delay
        {
            // Throws when Effects is empty.
            get => Effects.First().Timing.TriggerDelayTime;
            set
            {
                foreach (var item in Effects)
                {
                    item.Timing.TriggerDelayTime = value;
                }
            }
        }
    }
}
