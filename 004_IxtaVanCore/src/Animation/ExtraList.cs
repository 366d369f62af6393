/*
 * Keeps extra string values by key in a list that serializes as repeated ExtraInfo elements. The
 * indexer reads and inserts or updates entries, and the copy constructor makes deep copies. The
 * indexer is ignored by XML, so only the list is stored.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation
{
    public class ExtraList
    {
        /// <summary>
        /// 索引器，根据附加值的 Key
        /// 默认值为 <see cref="string.Empty"/>
        /// </summary>
        /// <param name="key">附加值的 Key</param>
        /// <returns>附加值，默认为 <see cref="string.Empty"/></returns>
        [XmlIgnore]
        public string this[string key]
        {
            get
            {
                // Keys match exactly and case-sensitively, and Find returns the first match, so if
                // a key appears twice the later entry is never read.
                var extraInfo = ExtraInfos.Find(i => i.Key == key);
                if (extraInfo == null)
                {
                    return string.Empty;
                }
                // Null, empty and whitespace-only values all read back as an empty string, the
                // same as a missing key.
                if (string.IsNullOrWhiteSpace(extraInfo.Value))
                {
                    return string.Empty;
                }
                else
                {
                    return extraInfo.Value;
                }
            }
            set
            {
                if (string.IsNullOrWhiteSpace(key))
                {
                    throw new ArgumentNullException($"{nameof(ExtraList)}.SetIndexer 无法传入空的 key 值");
                }
                // An existing entry is updated in place; otherwise a new one is appended, so
                // setting a value never adds a second entry for a key.
                var extraInfo = ExtraInfos.Find(i => i.Key == key);
                if (extraInfo == null)
                {
                    //原本不存在
                    ExtraInfos.Add(new ExtraInfo(key, value));
                    return;
                }
                else
                {
                    //存在则直接赋值
                    extraInfo.Value = value;
                }
            }
        }

        [XmlElement("ExtraInfo")]
        public List<ExtraInfo> ExtraInfos { get; set; } = new List<ExtraInfo>();

        public ExtraList() { }

        public ExtraList(ExtraList extraList)
        {
            // Every entry is rebuilt, so edits to the copy leave the source untouched; a null
            // source throws when ExtraInfos is read.
            ExtraInfos = new List<ExtraInfo>();
            foreach (var extra in extraList.ExtraInfos)
            {
                ExtraInfos.Add(new ExtraInfo
                {
                    Key = extra.Key,
                    Value = extra.Value
                });
            }
        }
    }
}
