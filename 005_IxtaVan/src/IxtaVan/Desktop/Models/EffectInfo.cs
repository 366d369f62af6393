/*
 * Database record for one animation effect. It keeps the EffectInformation as serialized XML
 * bytes, together with group, sort index, usage count and custom display data. The Effect property
 * converts between those bytes and the object, and CreateRecord copies the stored fields into a
 * new Effect.
 */
using IxtaVan.Core.Animation;
using IxtaVan.Core.Utils;
using System;
using System.IO;
using IxtaVan.Desktop.Helper;
using LiteDB;
using IxtaVan.Core.Animation.Model.Storage;

namespace IxtaVan.Desktop.Models
{
    public class EffectInfo
    {
        /// <summary>
        /// Caches the Effect value; it is filled on the first read and on every set.
        /// </summary>
        EffectInformation _effect;

        /// <summary>
        /// 数据库中的ID
        /// </summary>
        [BsonId]
        public string ID { get; set; }
        /// <summary>
        /// Effect实体 的序列化后的数据
        /// </summary>
        public byte[] EffectData { get; set; }
        /// <summary>
        /// 自定义数据
        /// </summary>
        public CustomData CustomData { get; set; }
        /// <summary>
        /// 效果分组
        /// </summary>
        public string GroupID { get; set; }
        /// <summary>
        /// 排序用的索引
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 效果使用计数
        /// </summary>
        public int UseCount { get; set; }

        /// <summary>
        /// 效果类型
        /// </summary>
        public NativeAnimType Type { get; set; }

        /// <summary>
        /// 是否是自定义路径
        /// </summary>
        public bool IsArtificial { get; set; }

        /// <summary>
        /// 是否支持WPS
        /// </summary>
        public bool AllowWPS { get; set; }

        /// <summary>
        /// 加载EffectInformation，string为XML格式
        /// </summary>
        [BsonIgnore]
        public EffectInformation Effect
        {
            // EffectData is deserialized only on the first read. If EffectData is replaced
            // directly afterwards, the earlier cached object is still returned.
            get
            {
                if (_effect != null)
                    return _effect;
                using (MemoryStream stream = new MemoryStream(EffectData))
                {
                    _effect = XmlHelper.Deserialize<EffectInformation>(stream, true);
                }
                return _effect;
            }

            // Serializes at once, so EffectData, the only stored form, matches the cached object.
            set
            {
                _effect = value;
                using (MemoryStream stream = new MemoryStream())
                {
                    XmlHelper.Serialize<EffectInformation>(value, stream, true);
                    EffectData = stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Each new instance gets its ID from DatabaseHelper.CreateUID and starts with a non-null
        /// CustomData.
        /// </summary>
        public EffectInfo()
        {
            CustomData = new CustomData();
            AllowWPS = false;
            ID = DatabaseHelper.CreateUID();
        }

        /// <summary>
        /// Reading Effect here may deserialize EffectData. Index, UseCount, IsArtificial and
        /// AllowWPS are not copied to the record.
        /// </summary>
        public Effect CreateRecord()
        {
            var record = new Effect();
            record.ID = this.ID;
            record.EffectInformation = this.Effect;
            record.Name = this.CustomData.Name;
            record.GroupID = GroupID;
            record.Description = this.CustomData.Description;
            record.Type = Type;
            record.Color = CustomData.Color;
            return record;
        }
    }
}
