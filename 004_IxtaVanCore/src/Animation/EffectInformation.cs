/*
 * Base for every stored effect: it adds a text unit setting and a native type to the shared timing
 * data, reverses, clones through a protected CopyTo chain, and converts itself to and from an XML
 * string. Apply passes the effect to Attacher to place it on shapes, and Record builds an effect
 * from existing ones through Recorder. Split turns every behavior of an artificial effect,
 * including those inside nested groups, into its own artificial effect within a new group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Office.Interop.PowerPoint;
using IxtaVan.Core.Utils;
using System.IO;
using System.Text;

namespace IxtaVan.Core.Animation
{
    /// <summary>
    /// 动画含义：
    /// <para/>
    /// 参考 MPring 对动画的分类
    /// </summary>
    [XmlInclude(typeof(ArtificialEffectInformation))]
    [XmlInclude(typeof(GroupEffectInformation))]
    [XmlInclude(typeof(NativeEffectInformation))]
    [XmlInclude(typeof(ScaleModifiedEffectInformation))]
    [XmlInclude(typeof(BlueprintEffectInformation))]
    public abstract class EffectInformation : TimeInformation
    {
        [XmlAttribute("textUnitEffect")]
        public int TextUnitEffect { get; set; }

        [XmlElement("nativeType")]
        public NativeAnimType NativeType { get; set; } = NativeAnimEffects.Custom;

        /// <summary>
        /// 反转该动画的行为，如将一个 Style1 的方向变为 Style2
        /// </summary>
        /// <param name="totalDuration"></param>
        public override void Reverse(float totalDuration)
        {
            base.Reverse(totalDuration);
        }

        /// <summary>
        /// Reverses the timing using the effect's own duration, then flips entrance and exit only
        /// for types that CanExit allows. NativeAnimType is a struct, so the reversed value has to
        /// be assigned back.
        /// </summary>
        public virtual void Reverse()
        {
            this.Reverse(Timing.Duration);
            if (NativeType.CanExit())
                NativeType = NativeType.Reverse();
        }

        /// <summary>
        /// 复制数据到另一个实例
        /// </summary>
        /// <param name="dst"></param>
        protected override void CopyTo(TimeInformation dst)
        {
            if (dst is EffectInformation)
            {
                var information = dst as EffectInformation;
                base.CopyTo(dst);
                information.TextUnitEffect = TextUnitEffect;
                information.NativeType = NativeType;
            }
        }

        /// <summary>
        /// 将该动画附加到一个形状上
        /// </summary>
        /// <param name="sequence"></param>
        /// <param name="shape"></param>
        /// <returns></returns>
        public IEnumerable<Effect> Apply(Sequence sequence, Shape shape)
        {
            // Uses the effect's stored NativeType; the next overload lets a caller pass a
            // different type without changing the effect.
            return Attacher.AddEffectInformation(sequence, shape, this, NativeType);
        }
        /// <summary>
        /// 将该动画附加到一个形状上
        /// </summary>
        /// <param name="sequence"></param>
        /// <param name="shape"></param>
        /// <returns></returns>
        public IEnumerable<Effect> Apply(Sequence sequence, Shape shape, NativeAnimType animEffect)
        {
            return Attacher.AddEffectInformation(sequence, shape, this, animEffect);
        }

        public IEnumerable<Effect> Apply(Sequence seqc, IEnumerable<Shape> shprange, NativeAnimType nativeAnimEffect)
        {
            return Attacher.Apply(this, seqc, shprange, nativeAnimEffect);
        }

        public override string ToString()
        {
            string metadata = string.Empty;
            using (MemoryStream stream = new MemoryStream())
            {
                // The XML is decoded as UTF-8, so Parse must read it back with the same encoding.
                XmlHelper.Serialize<EffectInformation>(this, stream, false);
                stream.Seek(0, SeekOrigin.Begin);
                byte[] bytes = stream.ToArray();
                metadata = Encoding.UTF8.GetString(bytes);
            }
            return metadata;
        }

        public static EffectInformation Parse(string metadata)
        {
            // 使用新的方法
            EffectInformation information = null;
            // Read with the same root type that ToString writes.
            var reader = new XmlSerializer(typeof(EffectInformation));
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(metadata)))
            {
                information = reader.Deserialize(stream) as EffectInformation;
            }
            return information;
        }

        #region 合并与拆分功能

        /// <summary>
        /// Recursive worker for Split: an artificial effect yields one new artificial effect per
        /// behavior, a group is flattened by recursing into each child in order, and any other
        /// effect throws. The target list is created if it is null, and the source
        /// BehaviorInformationList must not be null.
        /// </summary>
        private void SplitCore(GroupEffectInformation targetEffectInformation, EffectInformation effectInformation)
        {
            if (targetEffectInformation.EffectInformationList == null)
                targetEffectInformation.EffectInformationList = new List<EffectInformation>();
            if (effectInformation is ArtificialEffectInformation)
            {
                var newEffectInformation = effectInformation as ArtificialEffectInformation;
                foreach (var item in newEffectInformation.BehaviorInformationList)
                {
                    var itInformation = new ArtificialEffectInformation();
                    var itemInfo = item.Clone() as BehaviorInformation;
                    itInformation.BehaviorInformationList = new List<BehaviorInformation>();
                    TimeInformation.CopyTo(newEffectInformation, itInformation);

                    // The behavior's own delay moves onto its new effect so its start time stays
                    // the same: a parent delay of 1 and a behavior delay of 0.5 give an effect
                    // delay of 1.5 and a behavior delay of 0.
                    itInformation.Timing.Delay += itemInfo.Timing.Delay;
                    itemInfo.Timing.Delay = 0;
                    itInformation.BehaviorInformationList.Add(itemInfo);

                    itInformation.NativeType = new NativeAnimType(newEffectInformation.NativeType);

                    targetEffectInformation.EffectInformationList.Add(itInformation);
                }
            }
            else if (effectInformation is GroupEffectInformation)
            {
                foreach (var item in (effectInformation as GroupEffectInformation).EffectInformationList)
                {
                    SplitCore(targetEffectInformation, item);
                }
            }
            else
            {
                throw new Exception("原生动画无法被拆分。");
            }
        }

        /// <summary>
        /// 将新的动画效果按照不同的行为拆分成不同的人工动画
        /// </summary>
        public GroupEffectInformation Split()
        {
            // 功能情况：
            // Artifical: 如果只含有一个效果，则只拆出来一个效果

            var dst = new GroupEffectInformation() { EffectInformationList = new List<EffectInformation>() };
            // An artificial effect with one behavior gives a group holding a single effect; nested
            // groups come out as one flat list.
            SplitCore(dst, this);
            return dst;
        }

        /// <summary>
        /// 从 PowerPoint 动画数据中录制一个动画行为，使用新的录制方法
        /// </summary>
        public static EffectInformation Record(IEnumerable<Effect> effects)
        {
            return Recorder.Record(effects);
        }

        #endregion
    }
}
