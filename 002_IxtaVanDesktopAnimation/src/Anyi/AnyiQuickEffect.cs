/*
 * Declares lightweight quick forms of effect, group and pack that carry only names, descriptions,
 * tags and group lists. AnyiQuickGroup has no members.
 */
using IxtaVan.Core.Model;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Animation.Anyi
{
    public class AnyiQuickEffect
    {
        /// <summary>
        /// XmlAttribute writes Name and Description as attributes, while Tags is written as a child
        /// element.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        public string Tags { get; set; }
    }

    public class AnyiQuickGroup
    {

    }

    public class AnyiQuickPack
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public List<AnyiQuickGroup> Groups { get; set; }
    }
}
