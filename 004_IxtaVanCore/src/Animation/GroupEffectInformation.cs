/*
 * Holds an ordered list of effects that can be nested, and offers batch conversion, reversal, deep
 * cloning and merging into one artificial effect. Combine flattens the whole tree: each artificial
 * effect contributes copies of its behaviors shifted by its own delay, nested groups are walked in
 * order, and convertible native effects are first turned into artificial ones. Reversal happens
 * child by child, so the group itself supports only the parameterless Reverse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Core.Animation
{
    public class GroupEffectInformation : EffectInformation
    {
        /// <summary>
        /// 动画信息列表，此为有序表
        /// </summary>
        [XmlElement(Type = typeof(GroupEffectInformation), ElementName = "groupEffectInfoation")]
        [XmlElement(Type = typeof(NativeEffectInformation), ElementName = "nativeEffectInfoation")]
        [XmlElement(Type = typeof(ArtificialEffectInformation), ElementName = "artificialEffectInformation")]
        [XmlElement(Type = typeof(ScaleModifiedEffectInformation), ElementName = "scaleModifiedEffectInformation")]
        public List<EffectInformation> EffectInformationList { get; set; } = new List<EffectInformation>();

        /// <summary>
        /// 将动画组中所有简单动画效果转化为属性动画效果。
        /// </summary>
        public void ConvertToPropertyBehavior()
        {
            // Recurses into nested groups and converts artificial effects in place; native effects
            // and other effect types are left as they are.
            foreach (var item in EffectInformationList)
            {
                if (item is ArtificialEffectInformation)
                    (item as ArtificialEffectInformation).ConvertToPropertyBehavior();
                if (item is GroupEffectInformation)
                    (item as GroupEffectInformation).ConvertToPropertyBehavior();
            }
        }

        /// <summary>
        /// Each child reverses itself in place; the group's own timing and native type are not
        /// touched.
        /// </summary>
        public override void Reverse()
        {
            foreach (var item in EffectInformationList)
            {
                item.Reverse();
            }
        }

        /// <summary>
        /// Throws for groups, so any caller that reverses through the duration overload must call
        /// Reverse() on a group instead.
        /// </summary>
        public override void Reverse(float totalDuration)
        {
            throw new NotImplementedException("该方法没有任何内容。请使用 Reverse 实现。");
        }

        /// <summary>
        /// 复制数据到另一个实例
        /// </summary>
        /// <param name="dst"></param>
        protected override void CopyTo(TimeInformation dst)
        {
            if (dst is GroupEffectInformation)
            {
                base.CopyTo(dst);
                var information = dst as GroupEffectInformation;
                // A fresh list of cloned children keeps the copy from sharing effects with the
                // source.
                information.EffectInformationList = new List<EffectInformation>();
                foreach (var item in EffectInformationList)
                {
                    information.EffectInformationList.Add(item.Clone() as EffectInformation);
                }
            }
        }

        public override object Clone()
        {
            var dst = new GroupEffectInformation();
            this.CopyTo(dst);
            return dst;
        }

        #region 合并与拆分功能

        /// <summary>
        /// Appends to the target's behavior list and creates the list if it is null. Artificial,
        /// group and native effects are handled; any other effect type adds nothing.
        /// </summary>
        private void CombineCore(ArtificialEffectInformation targetEffectInformation, EffectInformation effectInformation)
        {
            // 如果是人工动画：
            if (targetEffectInformation.BehaviorInformationList == null)
                targetEffectInformation.BehaviorInformationList = new List<BehaviorInformation>();

            if (effectInformation is ArtificialEffectInformation)
            {
                var newEffectInformation = effectInformation as ArtificialEffectInformation;
                foreach (var item in newEffectInformation.BehaviorInformationList)
                {
                    var itInformation = item.Clone() as BehaviorInformation;
                    // Each cloned behavior starts after its effect's delay and takes the effect's
                    // duration: an effect delay of 2 and duration of 1.5, with a behavior delay of
                    // 0.5 and duration of 3, give a delay of 2.5 and a duration of 1.5.
                    itInformation.Timing.Delay += newEffectInformation.Timing.Delay;
                    itInformation.Timing.Duration = newEffectInformation.Timing.Duration;
                    targetEffectInformation.BehaviorInformationList.Add(itInformation);
                }

                // Easing comes from whichever merged effect has the largest Decelerate, and its
                // Accelerate is copied along with it even when that value is smaller.
                if(targetEffectInformation.Timing.Decelerate < effectInformation.Timing.Decelerate)
                {
                    targetEffectInformation.Timing.Accelerate = effectInformation.Timing.Accelerate;
                    targetEffectInformation.Timing.Decelerate = effectInformation.Timing.Decelerate;
                }
            }
            else if (effectInformation is GroupEffectInformation)
            {
                // 如果是动画组
                foreach (var item in (effectInformation as GroupEffectInformation).EffectInformationList)
                {
                    CombineCore(targetEffectInformation, item);
                }
            }
            else if (effectInformation is NativeEffectInformation)
            {
                // 如果动画效果可转化为人工原生动画
                var nator = effectInformation as NativeEffectInformation;
                // A native effect is merged only through its artificial form; if it has none, the
                // whole combine fails with an exception.
                if (nator.CanConvertToArtifical())
                {
                    var artd = nator.Artificalize();
                    CombineCore(targetEffectInformation, artd);
                }
                else
                    throw new Exception("该原生动画无法被合并。");
            }
        }

        /// <summary>
        /// 将动画组合为一个动画
        /// </summary>
        /// <remarks>
        /// <para>合并要求：</para>
        /// <para>以第一个动画为标准，如果之后的动画，其类型或属性类型不相同，则不应进行处理，返回。</para>
        /// <para>出气方式先不考虑，按照简化处理，视为出气无限时间</para>
        /// <para>合并之后，动画的时间将按照第一个动画的时间为准。如果第二个或之后的动画的出气时间大于第一个动画，则按照规定进行时间修改</para>
        /// <para>此外，角行为组是无法合并的</para>
        /// <para>出气进行的时间属性进行比较，然后赋予各个角行为动画，最后统一改变时间</para>
        /// </remarks>
        public ArtificialEffectInformation Combine()
        {
            var information = new ArtificialEffectInformation();
            information.BehaviorInformationList = new List<BehaviorInformation>();
            CombineCore(information, this);
            return information;
        }

        #endregion
    }
}
