using LiteDB;

namespace IxtaVan.Desktop.Models
{
    /// <summary>
    /// 特效库信息
    /// </summary>
    public class EffectLibInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        [BsonId]
        public int ID { get; set; }

        /// <summary>
        /// 是否已执行过初始化
        /// </summary>
        public bool IsInit { get; set; }
    }
}
