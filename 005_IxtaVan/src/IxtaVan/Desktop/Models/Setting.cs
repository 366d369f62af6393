/*
 * Keeps one persisted per-user settings record that implements ISetting, keyed by a generated
 * string id and tied to a user through UserName. The constructor attaches a new EffectSetting, so
 * a fresh instance never has a null EffectSetting, and that EffectSetting carries its own separate
 * id.
 */
using IxtaVan.Core.Plugin;
using IxtaVan.Desktop.Helper;
using LiteDB;

namespace IxtaVan.Desktop.Models
{
    /// <summary>
    /// 设置
    /// </summary>
    public class Setting : ISetting
    {
        /// <summary>
        /// 创建 <see cref="Setting"/> 类型对象
        /// </summary>
        public Setting()
        {
            EffectSetting = new EffectSetting();
            ID = DatabaseHelper.CreateUID();
        }

        #region 实现 ISetting:

        /// <summary>
        /// 设置 ID
        /// </summary>
        [BsonId]
        public string ID { get; set; }

        /// <summary>
        /// 当前设置所关联的用户名称
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 特效设置
        /// </summary>
        public IEffectSetting EffectSetting { get; set; }
        #endregion
    }
}
