/*
 * Reads PowerPoint animation effects for the rest of the add-in. It gets the effect type, with a
 * fixed fallback when reading it fails, and tells whether an effect is a custom motion path. It
 * also builds a behavior code string. Both CreateBehaviorCode overloads use the same letters, so a
 * live Effect and stored ArtificialEffectInformation can be compared by their codes. Native type
 * lookups are passed on to AnimEffectData.
 */
using IxtaVan.Core.Animation;
using IxtaVan.Core.PPTNative;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Linq;

namespace IxtaVan.Core.Utils
{
    public static class AnimationHelper
    {
        /// <summary>
        /// Returns the same effect type as GetAnimEffect, fallback included, but as an int.
        /// </summary>
        public static int GetAnimEffectCode(Effect effect)
        {
            return (int)GetAnimEffectCore(effect);
        }

        public static MsoAnimEffect GetAnimEffect(Effect effect)
        {
            return GetAnimEffectCore(effect);
        }

        internal static bool IsCustomPath(Effect eff, MsoAnimEffect effectType)
        {
            // Behaviors is a 1-based interop collection, so index 1 is the first behavior; only a
            // custom effect whose first behavior is motion counts.
            return effectType == MsoAnimEffect.msoAnimEffectCustom &&
            eff.Behaviors[1].Type == MsoAnimType.msoAnimTypeMotion;
        }

        private static MsoAnimEffect GetAnimEffectCore(Effect effect)
        {
            // Any exception while reading EffectType yields msoAnimEffectDarken, so a failed read
            // can't be told apart from a real Darken effect.
            try
            {
                return effect.EffectType;
            }
            catch (Exception)
            {
                return MsoAnimEffect.msoAnimEffectDarken;
            }
        }

        /// <summary>
        /// Writes one letter per behavior in collection order: m for motion, c for scale, r for
        /// rotation, p for property, f for filter and s for set. Mixed, none, color, command and
        /// anything else give x. A motion-then-scale effect gives "mc", and an effect with no
        /// behaviors gives an empty string.
        /// </summary>
        public static string CreateBehaviorCode(Effect effect)
        {
            var code = new System.Text.StringBuilder();
            foreach (var item in effect.Behaviors)
            {
                // The collection enumerates its items as object, hence the cast.
                var behavior = (AnimationBehavior)item;
                switch (behavior.Type)
                {
                    case MsoAnimType.msoAnimTypeMixed:
                        code.Append("x");
                        break;
                    case MsoAnimType.msoAnimTypeNone:
                        code.Append("x");
                        break;
                    case MsoAnimType.msoAnimTypeMotion:
                        code.Append("m");
                        break;
                    case MsoAnimType.msoAnimTypeColor:
                        code.Append("x");
                        break;
                    case MsoAnimType.msoAnimTypeScale:
                        code.Append("c");
                        break;
                    case MsoAnimType.msoAnimTypeRotation:
                        code.Append("r");
                        break;
                    case MsoAnimType.msoAnimTypeProperty:
                        code.Append("p");
                        break;
                    case MsoAnimType.msoAnimTypeCommand:
                        code.Append("x");
                        break;
                    case MsoAnimType.msoAnimTypeFilter:
                        code.Append("f");
                        break;
                    case MsoAnimType.msoAnimTypeSet:
                        code.Append("s");
                        break;
                    default:
                        code.Append("x");
                        break;
                }
            }
            return code.ToString();
        }

        public static string CreateBehaviorCode(ArtificialEffectInformation info)
        {
            var code = new System.Text.StringBuilder();
            // The first matching type test decides the letter, and any other information type
            // falls to x, so the letters match the Effect overload.
            foreach (var item in info.BehaviorInformationList)
            {
                if (item is SetBehaviorInformation)
                {
                    code.Append("s");
                }
                else if (item is PropertyBehaviorInformation)
                {
                    code.Append("p");
                }
                else if (item is ScaleBehaviorInformation)
                {
                    code.Append("c");
                }
                else if (item is RotationBehaviorInformation)
                {
                    code.Append("r");
                }
                else if (item is FilterBehaviorInformation)
                {
                    code.Append("f");
                }
                else if (item is MotionBehaviorInformation)
                {
                    code.Append("m");
                }
                else
                {
                    code.Append("x");
                }
            }

            return code.ToString();
        }

        public static NativeAnimType GetNativeAnimType(string name)
        {
            // Looks up by effect name; the Effect overload below hands the live effect to
            // AnimEffectData instead.
            return AnimEffectData.GetNativeAnimEffect(name);
        }

        public static NativeAnimType GetNativeAnimType(this Effect effect)
        {
            return AnimEffectData.GetNativeAnimType(effect);
        }
    }
}
