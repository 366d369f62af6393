/*
 * Holds one persisted record of effect settings that implements IEffectSetting and is stored under
 * its string [BsonId] key in the LiteDB database. The constructor sets the trigger, add, edit and
 * keyword modes to their Default members and gives the record a new id from
 * DatabaseHelper.CreateUID. DefaultGroupID and WidgetPath start out null.
 */
using IxtaVan.Core.Plugin;
using IxtaVan.Desktop.Helper;
using LiteDB;

namespace IxtaVan.Desktop.Models
{
    /// <summary>
    /// 特效设置
    /// </summary>
    public class EffectSetting : IEffectSetting
    {
        /// <summary>
        /// 创建<see cref="EffectSetting"/>类型对象
        /// </summary>
        public EffectSetting()
        {
            TriggerMode = EffectTriggerMode.Default;
            AddMode = EffectAddMode.Default;
            EditMode = EffectEditMode.Default;
            WordMode = EffectTriggerWordMode.Default;
            // The key is assigned here, so a new instance can be inserted without the caller
            // setting ID first.
            ID = DatabaseHelper.CreateUID();
        }

        #region 实现 IEffectSetting:

        /// <summary>
        /// 特效设置 ID
        /// </summary>
        [BsonId]
        public string ID { get; set; }

        /// <summary>
        /// 特效设置触发模式
        /// </summary>
        public EffectTriggerMode TriggerMode { get; set; }

        /// <summary>
        /// 特效添加方式
        /// </summary>
        public EffectAddMode AddMode { get; set; }

        /// <summary>
        /// 特效删除和替换覆盖方式
        /// </summary>
        public EffectEditMode EditMode { get; set; }

        /// <summary>
        /// 关键字触发方式
        /// </summary>
        public EffectTriggerWordMode WordMode { get; set; }

        /// <summary>
        /// 默认特效组 ID
        /// </summary>
        public string DefaultGroupID { get; set; }

        /// <summary>
        /// 部件路径
        /// </summary>
        public string WidgetPath { get; set; }
        #endregion
    }
}
