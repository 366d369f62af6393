/*
 * AnyiPack ties together a file path, descriptive properties, resources and group data, while
 * AnyiPackProperty holds identity and metadata. Path and Resources are XmlIgnore, so only
 * Property, IsReadOnly and Data are written by XML serialization. Both classes have copy
 * constructors used to duplicate a pack.
 */
using IxtaVan.Core.Animation;
using IxtaVan.Core.Model;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using st = System.IO;

namespace IxtaVan.Desktop.Animation.Anyi
{
    /// <summary>
    /// 动画动效数据
    /// </summary>
    [XmlInclude(typeof(Pack.AnyiPackX))]
    [SoapInclude(typeof(Pack.AnyiPackX))]
    public class AnyiPack
    {
        [XmlIgnore]
        public string Path { get; set; } = string.Empty;

        public AnyiPackProperty Property { get; set; } = new AnyiPackProperty();

        [XmlIgnore]
        public AnyiResources Resources { get; set; } = new AnyiResources();

        public bool IsReadOnly { get; set; }

        public AnyiData Data { get; set; } = new AnyiData();

        public AnyiPack()
        {

        }

        /// <summary>
        /// Copies Path, Property and Data; Resources and IsReadOnly are not copied and keep their
        /// initial values.
        /// </summary>
        public AnyiPack(AnyiPack source)
        {
            Path = source.Path;
            Property = new AnyiPackProperty(source.Property);
            Data = new AnyiData(source.Data);
        }
    }

    /// <summary>
    /// 动画动效的一些属性
    /// </summary>
    public class AnyiPackProperty
    {
        /// <summary>
        /// Each new property object gets a fresh GUID, which the copy constructor overwrites with
        /// the source's GUID.
        /// </summary>
        public string GUID { get; set; } = Guid.NewGuid().ToString();

        public string Name { get; set; } = "空白动画包";

        public string Description { get; set; } = "空白动画包，暂时还没有描述。";

        public string Author { get; set; } = "unknown";

        public DateTime LastEditTime { get; set; }

        public int EditCounter { get; set; }

        public PackResource PackIcon { get; set; }

        public List<PackResource> PreviewImages { get; set; } = new List<PackResource>();

        public AnyiPackProperty()
        {

        }

        /// <summary>
        /// PreviewImages is not copied, so the copy starts with an empty list.
        /// </summary>
        public AnyiPackProperty(AnyiPackProperty source)
        {
            GUID = source.GUID;
            Name = source.Name;
            Description = source.Description;
            Author = source.Author;
            LastEditTime = source.LastEditTime;
            EditCounter = source.EditCounter;
            PackIcon = source.PackIcon;
        }

    }



}
