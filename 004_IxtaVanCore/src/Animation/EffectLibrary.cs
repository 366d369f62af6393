/*
 * Holds effect lists for saving to and loading from XML: an EffectLibrary is a list of EffectGroup
 * elements, and each group maps its effects to one element name per subtype. EffectGroup.Clone
 * deep-copies every effect through that effect's own Clone, so the copy shares no effect objects
 * with the source.
 */
using IxtaVan.Core.Animation;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation
{
    public class EffectGroup : ICloneable
    {
        [XmlElement(Type = typeof(GroupEffectInformation), ElementName = "groupEffectInformation")]
        [XmlElement(Type = typeof(ArtificialEffectInformation), ElementName = "artificialEffectInfomation")]
        [XmlElement(Type = typeof(NativeEffectInformation), ElementName = "nativeEffectInformation")]
        public List<EffectInformation> EffectInformations { get; set; } = new List<EffectInformation>();

        public object Clone()
        {
            var dst = new EffectGroup();
            dst.EffectInformations = new List<EffectInformation>();
            foreach (var item in EffectInformations)
            {
                dst.EffectInformations.Add(item.Clone() as EffectInformation);
            }
            return dst;
        }
    }

    public class EffectLibrary
    {
        [XmlElement("effectGroup")]
        public List<EffectGroup> Groups { get; set; } = new List<EffectGroup>();
    }
}
