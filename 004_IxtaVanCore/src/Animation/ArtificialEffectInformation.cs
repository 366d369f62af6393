/*
 * Holds an animation effect as an explicit list of behaviours, each with its own timing, so that
 * it can be cloned, reversed and previewed. Cloning deep-copies every behaviour. Reversing mirrors
 * each behaviour inside the effect's total duration and flips the native type when it can exit.
 * Preview eases the effect-level time once, then hands each behaviour the time measured from its
 * own delay.
 */
using Microsoft.Office.Core;
using Ap = Microsoft.Office.Interop.PowerPoint;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using IxtaVan.Core.Utils;

namespace IxtaVan.Core.Animation
{
    public class ArtificialEffectInformation : EffectInformation
    {
        protected override void CopyTo(TimeInformation dst)
        {
            if (dst is ArtificialEffectInformation r)
            {
                base.CopyTo(dst);
                // Builds a fresh list of cloned behaviours, so the copy can be changed without
                // affecting the source.
                r.BehaviorInformationList = new List<BehaviorInformation>();
                foreach (var item in BehaviorInformationList)
                {
                    r.BehaviorInformationList.Add(item.Clone() as BehaviorInformation);
                }
            }
        }

        [XmlArray]
        public List<BehaviorInformation> BehaviorInformationList { get; set; } = new List<BehaviorInformation>();

        public override void Reverse()
        {
            Reverse(Timing.Duration);
        }

        /// <summary>
        /// Does the same mirroring as Reverse(float) and then rebuilds visibility. Every visibility
        /// Set behaviour is dropped, and one that sets visibility to 1 at delay 0, lasting 0.001 s,
        /// is put in front.
        /// </summary>
        public void ReverseCore(float totalDuration)
        {
            foreach (var item in BehaviorInformationList)
            {
                item.Reverse(totalDuration);
            }
            if (NativeType.CanExit())
            {
                NativeType = NativeType.Reverse();
            }
            BehaviorInformationList.RemoveAll(bhv =>
            {
                if (bhv is SetBehaviorInformation sb)
                {
                    if (sb.Property == (int)(Ap.MsoAnimProperty.msoAnimVisibility)) //visibility
                    {
                        return true;
                    }
                }
                return false;
            });
            //补上原始设置
            var visBhv = new SetBehaviorInformation
            {
                Property = (int)(Ap.MsoAnimProperty.msoAnimVisibility),
                Value = 1
            };
            visBhv.Timing.Delay = 0;
            visBhv.Timing.Duration = 0.001f;
            BehaviorInformationList.Insert(0, visBhv);
            // Sorts by delay and then duration. OrderBy is stable, so the new visibility step
            // stays first among zero-delay behaviours unless one of them lasts less than 0.001 s.
            BehaviorInformationList = new List<BehaviorInformation>(BehaviorInformationList.OrderBy(i => i.Timing.Delay).ThenBy(i => i.Timing.Duration));
        }

        public override void Reverse(float totalDuration)
        {
            foreach (var item in BehaviorInformationList)
            {
                item.Reverse(totalDuration);
            }
            if (NativeType.CanExit())
            {
                NativeType = NativeType.Reverse();
            }
        }

        public override object Clone()
        {
            var r = new ArtificialEffectInformation();
            CopyTo(r);
            return r;
        }

        public override void ToPreview(ObjectState objectState, float second)
        {
            if (second < 0)
            {
                // Before the effect starts, entrance effects hide the object and other effects
                // leave it visible. The method then goes on, so the behaviours still receive a
                // negative time.
                objectState.Visibility = (NativeType.GetAbstactType() != NativeAnimAbstractType.Enter);
            }
            // Only times inside the effect are eased; before the start or at or past the end, the
            // raw time is passed on.
            if (second >= 0 && second < Timing.Duration)
            {
                var progress = second / Timing.Duration;
                // Any nonzero acceleration or deceleration picks a quartic curve, and the amounts
                // themselves are not used: both give in-out, only one gives in or out. For
                // example, with a 2 s duration and 1 s elapsed, progress 0.5 is eased and
                // multiplied back by 2 to get the time the behaviours see.
                if (Timing.Accelerate > 0 && Timing.Decelerate > 0)
                {
                    progress = EasingHelper.EasingFunction(progress, EasingFunctionType.Quartic, EasingFunctionModeType.Mode_InOut);
                }
                else
                if (Timing.Accelerate > 0)
                {
                    progress = EasingHelper.EasingFunction(progress, EasingFunctionType.Quartic, EasingFunctionModeType.Mode_In);
                }
                else
                if (Timing.Decelerate > 0)
                {
                    progress = EasingHelper.EasingFunction(progress, EasingFunctionType.Quartic, EasingFunctionModeType.Mode_Out);
                }
                second = progress * Timing.Duration;
            }
            foreach (var item in BehaviorInformationList)
            {
                // Each behaviour gets time relative to its own delay, so a behaviour delayed 0.5 s
                // sees -0.5 at second 0.
                item.ToPreview(objectState, second - item.Timing.Delay);
            }
        }

        /// <summary>
        /// 尝试将没有Property参数的BehaviorInformation转为PropertyBehaviorInformation。
        /// </summary>
        public void ConvertToPropertyBehavior()
        {
            // An index loop is used because each entry is replaced in place, which foreach does
            // not allow.
            for (int i = 0; i < BehaviorInformationList.Count; i++)
            {
                BehaviorInformationList[i] = BehaviorInformationList[i].TryConvertToPropertyBehavior();
            }
        }
    }
}
