/*
 * Describes an effect together with its list of native behaviours, and supports deep cloning and
 * reversal. Clone fills a new instance through CopyTo. Reverse passes the effect's own duration to
 * Reverse(float), which reverses each behaviour and flips the native type when it can exit.
 * ReverseCore does the same, then rebuilds the visibility step and re-sorts the list.
 */
using IxtaVan.Core.Utils;
using Microsoft.Office.Interop.PowerPoint;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation
{
    public class ScaleModifiedEffectInformation : EffectInformation
    {
        /// <summary>
        /// 系统类型的播放动作列表
        /// </summary>
        [XmlArray]
        public List<BehaviorInformation> BehaviorInformationList { get; set; }
            = new List<BehaviorInformation>();

        protected override void CopyTo(TimeInformation dst)
        {
            // Nothing is copied unless dst is this type; the list is rebuilt from clones, so the
            // copy shares no behaviour objects with the source.
            if (dst is ScaleModifiedEffectInformation)
            {
                //复制父类的信息
                base.CopyTo(dst);
                var d = dst as ScaleModifiedEffectInformation;

                //复制子类中自己的信息
                d.BehaviorInformationList = new List<BehaviorInformation>();
                foreach (var bhv in BehaviorInformationList)
                {
                    d.BehaviorInformationList.Add(bhv.Clone() as BehaviorInformation);
                }
            }
        }

        public override void Reverse()
        {
            Reverse(Timing.Duration);
        }

        /// <summary>
        /// 核心
        /// </summary>
        /// <param name="totalDuration"></param>
        public void ReverseCore(float totalDuration)
        {
            //反向的动作，隐藏
            var visibilityOffSetBhv = new SetBehaviorInformation
            {
                Property = (int)MsoAnimProperty.msoAnimVisibility,
                Value = 1
            };
            // Delay 0 and duration 0.001 place this step first after the stable sort: with steps
            // at delay 0 duration 0.5 and at delay 1, it comes before both. A step with delay 0
            // and a shorter duration would still precede it.
            visibilityOffSetBhv.Timing.Delay = 0;
            visibilityOffSetBhv.Timing.Duration = 0.001f;

            //动作反向
            foreach (var bhv in BehaviorInformationList)
            {
                // The new set step is added only after this loop and after every existing
                // visibility set step is removed, so it is neither reversed nor removed and is the
                // only visibility step left.
                bhv.Reverse(totalDuration);
            }

            //动画组件反向
            if (NativeType.CanExit())
            {
                // NativeType is replaced only when CanExit reports true; otherwise it keeps its
                // value.
                NativeType = NativeType.Reverse();
            }

            //移除可见性相关的动作
            BehaviorInformationList.RemoveAll(
                bhv =>
                    bhv is SetBehaviorInformation
                    && (bhv as SetBehaviorInformation).Property
                        == (int)MsoAnimProperty.msoAnimVisibility
            );
            //设置隐藏动作
            BehaviorInformationList.Insert(0, visibilityOffSetBhv);

            //排序
            BehaviorInformationList = new List<BehaviorInformation>(
                BehaviorInformationList
                    .OrderBy(i => i.Timing.Delay)
                    .ThenBy(i => i.Timing.Duration)
            );
        }

        public override void Reverse(float totalDuration)
        {
            //动作反向
            foreach (var bhv in BehaviorInformationList)
            {
                bhv.Reverse(totalDuration);
            }

            //动画组件反向
            if (NativeType.CanExit())
            {
                NativeType = NativeType.Reverse();
            }
        }

        public override object Clone()
        {
            var copy = new ScaleModifiedEffectInformation();
            CopyTo(copy);
            return copy;
        }

        public void ConvertToPropertyBehavior()
        {
            // An index loop is used because each element is replaced by the result of
            // TryConvertToPropertyBehavior, and a foreach cannot assign to the element.
            for (int i = 0; i < BehaviorInformationList.Count; i++)
            {
                BehaviorInformationList[i] =
                    BehaviorInformationList[i].TryConvertToPropertyBehavior();
            }
        }
    }
}
