/*
 * A single key-value pair kept as two XML attributes, used as one entry of an extra-value list;
 * the chained constructors set Key and then Value.
 */
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation
{
    public class ExtraInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        [XmlAttribute("key")]
        public string Key { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        [XmlAttribute("value")]
        public string Value { get; set; }

        public ExtraInfo() { }

        public ExtraInfo(string key)
        {
            Key = key;
        }

        public ExtraInfo(string key, string value)
            : this(key)
        {
            Value = value;
        }

        /// <summary>
        /// Gives text such as "[speed]: 2" for key speed and value 2.
        /// </summary>
        public override string ToString()
        {
            return $"[{Key}]: {Value}";
        }
    }
}
