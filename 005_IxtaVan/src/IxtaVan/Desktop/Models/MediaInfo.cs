using LiteDB;

namespace IxtaVan.Desktop.Models
{
    /// <summary>
    /// 媒体信息
    /// </summary>
    public class MediaInfo
    {
        /// <summary>
        /// 创建<see cref="MediaInfo"/>类型对象
        /// </summary>
        public MediaInfo()
        {

        }

        /// <summary>
        /// ID
        /// </summary>
        [BsonId]
        public string ID { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
