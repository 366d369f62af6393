/*
 * Effect information that also keeps a list of behaviour entries, with support for deep copy,
 * reversal and per-behaviour conversion. Reverse reverses every behaviour over the effect's
 * duration and flips the effect type when it can exit. ReverseCore does the same, then replaces
 * every set-behaviour on property 8 with a single one that sets value 1 at time zero. It then
 * reorders the list by start time and length.
 */
using IxtaVan.Core.Animation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation
{
    public class BlueprintEffectInformation : EffectInformation
    {
        [XmlArray]
        public List<BehaviorInformation> BehaviorInformationList { get; set; } = new List<BehaviorInformation>();

        protected override void CopyTo(TimeInformation dst)
        {
            // Copying into any other TimeInformation type does nothing, not even the base fields.
            if (dst is BlueprintEffectInformation)
            {
                base.CopyTo(dst);
                var dst2 = dst as BlueprintEffectInformation;
                // The copy gets a fresh list of cloned behaviours, so editing the copy leaves this
                // effect's behaviours untouched.
                dst2.BehaviorInformationList = new List<BehaviorInformation>();
                foreach (var item in this.BehaviorInformationList)
                {
                    dst2.BehaviorInformationList.Add(item.Clone() as BehaviorInformation);
                }
            }
        }

        public override void Reverse()
        {
            // Uses the effect's own Timing.Duration as the span to reverse within.
            this.Reverse(this.Timing.Duration);
        }

        public void ReverseCore(float totalDuration)
        {
            //退出的动效如果有显示的效果设置了bhv，应该置当前setbhv开始时间设置为0，时长设为很短，顺便设置一个消失bhv
            foreach (var bhv in this.BehaviorInformationList)
            {
                bhv.Reverse(totalDuration);
            }
            if (this.NativeType.CanExit())
            {
                this.NativeType = this.NativeType.Reverse();
            }

            // Drops every existing property-8 set-behaviour, so repeated calls still leave exactly
            // one: the one inserted below.
            this.BehaviorInformationList.RemoveAll(bhv =>
            {
                if (bhv is SetBehaviorInformation)
                {
                    if ((bhv as SetBehaviorInformation).Property == 8)
                    {
                        return true;
                    }
                }
                return false;
            });

            var newsetbhv2 = new SetBehaviorInformation()
            {
                Property = 8,
                Value = 1
            };
            newsetbhv2.Timing.Delay = 0;
            // Delay 0 and 0.001 s put it at the very start, ahead of any behaviour that begins
            // later.
            newsetbhv2.Timing.Duration = 0.001f;
            this.BehaviorInformationList.Insert(0, newsetbhv2);

            // LINQ OrderBy is stable, so entries are sorted by delay and then by duration. Among
            // behaviours with delay 0, the 0.001 s set stays first unless another one is shorter.
            this.BehaviorInformationList = new List<BehaviorInformation>(this.BehaviorInformationList.OrderBy(i => i.Timing.Delay).
                ThenBy(i => (i.Timing.Duration)));
        }

        public override void Reverse(float totalDuration)
        {
            foreach (var bhv in this.BehaviorInformationList)
            {
                bhv.Reverse(totalDuration);
            }
            if (this.NativeType.CanExit())
            {
                this.NativeType = this.NativeType.Reverse();
            }
        }

        public override object Clone()
        {
            var result = new BlueprintEffectInformation();
            CopyTo(result);
            return result;
        }

        public void ConvertToPropertyBehavior()
        {
            for (int i = 0; i < this.BehaviorInformationList.Count; i++)
            {
                var element = BehaviorInformationList[i];
                // Each entry is replaced in place by what TryConvertToPropertyBehavior returns, so
                // the list length does not change.
                this.BehaviorInformationList[i] = element.TryConvertToPropertyBehavior();
            }
        }
    }
}
