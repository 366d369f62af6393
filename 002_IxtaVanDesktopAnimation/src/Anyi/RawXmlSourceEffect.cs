/*
 * An effect whose animation template is XML reached through the XmlContent resource, typed
 * RawXmlSource.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Animation.Anyi
{
    /// <summary>
    /// 外部的 Xml 动画模板 Source。
    /// </summary>
    public class RawXmlSourceEffect : AnyiEffectBase
    {
        /// <summary>
        /// Unlike PackResource, XmlContent has no initial value and is null until set.
        /// </summary>
        public PackResource XmlContent { get; set; }

        public RawXmlSourceEffect() : base()
        {
            this.Type = AnyiEffectType.RawXmlSource;
        }
    }
}
