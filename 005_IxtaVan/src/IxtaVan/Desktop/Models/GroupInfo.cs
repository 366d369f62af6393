/*
 * Stores an effect group in the local database under a generated string id, with its display data
 * in CustomData, an ordering Index and a widget path. CreateRecord turns it into a Group that
 * carries only the id and the name read from CustomData.
 */
using IxtaVan.Core.Animation.Model.Storage;
using LiteDB;

namespace IxtaVan.Desktop.Models
{
    /// <summary>
    /// 特效组信息
    /// </summary>
    public class GroupInfo
    {
        /// <summary>
        /// 创建<see cref="GroupInfo"/>类型对象
        /// </summary>
        public GroupInfo()
        {
            // CreateRecord reads CustomData.Name, so CustomData must not be null by the time that
            // method runs.
            CustomData = new();
            ID = Helper.DatabaseHelper.CreateUID();
        }

        /// <summary>
        /// ID
        /// </summary>
        [BsonId]
        public string ID { get; set; }

        /// <summary>
        /// 自定义数据
        /// </summary>
        public CustomData CustomData { get; set; }

        /// <summary>
        /// 组索引
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 部件路径
        /// </summary>
        public string WidgetPath { get; set; }

        /// <summary>
        /// 创建记录
        /// </summary>
        /// <returns></returns>
        public Group CreateRecord()
        {
            Group group = new();
            group.ID = ID;
            group.Name = CustomData.Name;
            return group;
        }
    }
}
