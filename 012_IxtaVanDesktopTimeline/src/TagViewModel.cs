/*
 * Defines the marker view model and the plain models that markers are saved as in slide XML.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using TorriTro.TimeAxis;
using IxtaVan.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;

namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// 标记
    /// </summary>
    /// <remarks>
    /// 标记是可以标示序列的时间中的某个点
    /// <para>
    /// 标签可以被拖动：标签上进行 鼠标按下 → 鼠标移动 → 鼠标拖动 → 鼠标释放 完成拖动动作
    /// </para>
    /// </remarks>
    public class TagViewModel : SubtitleBlock
    { 
        public TagViewModel()
        { 

        }
    }

    public class TagModel
    {
        public string Content { get; set; }
        /// <summary>
        /// Ticks of the marker's start TimeSpan, in 100-nanosecond units, so 1.5 seconds is stored
        /// as 15000000.
        /// </summary>
        public long Tick { get; set; }
    }

    public class TagsModel
    {
        /// <summary>
        /// TagsModel is the root object the timeline view model serializes with XmlSerializer.
        /// </summary>
        [XmlArray]
        public List<TagModel> Tags { get; set; }
    }
}
