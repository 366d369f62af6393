/*
 * Abstract base for all pack effects, holding name, description, tags, icon resource and kind.
 * XmlInclude lists every derived effect so the XML serializer can read and write them through this
 * base type. Clone and HasTags are virtual defaults that derived types may override.
 */
using System;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Animation.Anyi
{
    [XmlInclude(typeof(AnImClassicEffect))]
    [XmlInclude(typeof(LuaBuilderEffect))]
    [XmlInclude(typeof(RawXmlSourceEffect))]
    [XmlInclude(typeof(ComboWrapEffect))]
    [XmlInclude(typeof(Effects.GridContainerEffect))]
    [XmlInclude(typeof(TestEffect))]
    public abstract class AnyiEffectBase : ICloneable
    {
        public string Name { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string Tags { get; set; } = string.Empty;

        public PackResource PackResource { get; set; } = new PackResource();

        /// <summary>
        /// 设计成可序列化的。
        /// </summary>
        public AnyiEffectType Type { get; set; }

        /// <summary>
        /// Cloning throws unless a derived type overrides it; AnImClassicEffect does, so groups
        /// holding only such effects can be copied.
        /// </summary>
        public virtual object Clone()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 是否具备其中任意一个tag。
        /// </summary>
        /// <param name="targetTags"></param>
        /// <returns></returns>
        public virtual bool HasTags(params string[] targetTags)
        {
            // The base never reports a match, whatever tags are passed.
            return false;
        }
    }




}
