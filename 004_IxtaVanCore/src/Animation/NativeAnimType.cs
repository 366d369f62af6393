/*
 * Stores a native animation's type code and entrance or exit state as a small value type, and
 * classifies it into an abstract kind by code range. Equality uses only the code and the exit
 * state, so two values with different names still compare equal. A static overload classifies a
 * live Effect and falls back to its behaviors when the type code is 0.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation
{
    /// <summary>
    /// 此结构体用于保存 MSO 原生动画类型代码，
    /// </summary>
    public struct NativeAnimType
    {
        /// <summary>
        /// 动画类型 ID
        /// </summary>
        [XmlAttribute("effectTypeId")]
        public int EffectTypeId { get; set; }

        /// <summary>
        /// 是否为出场
        /// </summary>
        [XmlAttribute("isExit")]
        public int IsExit { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// 原始名称
        /// </summary>
        [XmlIgnore]
        public string ReplacedName { get; set; }

        /// <summary>
        /// Copies all four fields, including ReplacedName, which is not serialized.
        /// </summary>
        public NativeAnimType(NativeAnimType nativeAnimEffect)
        {
            EffectTypeId = nativeAnimEffect.EffectTypeId;
            IsExit = nativeAnimEffect.IsExit;
            Name = nativeAnimEffect.Name;
            ReplacedName = nativeAnimEffect.ReplacedName;
        }

        /// <summary>
        /// Initialize a native animation type
        /// </summary>
        /// <param name="animEffect"></param>
        /// <param name="state"> 0 for entrance; -1 for exit</param>
        public NativeAnimType(int animEffect, int state)
        {
            EffectTypeId = animEffect;
            IsExit = state;
            Name = "自定义";
            ReplacedName = "自定义";
        }
        public NativeAnimType(int animEffect) : this(animEffect, 0)
        {
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (obj is NativeAnimType)
            {
                var t2 = (NativeAnimType)obj;
                return this.EffectTypeId == t2.EffectTypeId && this.IsExit == t2.IsExit;
            }
            else
                return false;
        }

        public string GetBehaviorCode()
        {
            return AnimEffectData.GetBehaviorCode(Name);
        }

        /// <summary>
        /// Classifies by code range: 52 is emphasis, other codes up to 53 are entrance or exit, 54
        /// to 82 are emphasis, 83 to 149 are path, and anything higher is entrance. For example, 60
        /// gives emphasis, 100 gives path, and a code of 10 that CanExit allows, with IsExit -1,
        /// gives exit.
        /// </summary>
        public NativeAnimAbstractType GetAbstactType()
        {
            if(EffectTypeId == 52)
            {
                return NativeAnimAbstractType.Emphass;
            }
            else if(EffectTypeId <= 53)
            {
                if (this.CanExit())
                {
                    if (GetExit())
                        return NativeAnimAbstractType.Exit;
                    else
                        return NativeAnimAbstractType.Enter;
                }
                else
                {
                    return NativeAnimAbstractType.Enter;
                }
            }
            else if(EffectTypeId <= 82)
            {
                return NativeAnimAbstractType.Emphass;
            }
            else if(EffectTypeId <= 149)
            {
                return NativeAnimAbstractType.Path;
            }
            else
            {
                return NativeAnimAbstractType.Enter;
            }
        }

        public MsoAnimEffect GetMsoAnimEffect()
        {
            return (MsoAnimEffect)EffectTypeId;
        }
        public bool GetExit()
        {
            // Only -1 means exit; 0 and every other value read as entrance.
            return IsExit == -1;
        }
        public void SetExit(bool value)
        {
            IsExit = value ? -1 : 0 ;
        }

        public bool CanExit()
        {
            return AnimEffectData.CanExit(GetMsoAnimEffect());
        }

        /// <summary>
        /// Works on a copy, so the caller must use the returned value; 0 becomes -1 and every other
        /// value becomes 0.
        /// </summary>
        public NativeAnimType Reverse()
        {
            // 在该版本中，只需要反转进场和出场的效果即可，不需要反转方向
            var dst = this;
            dst.IsExit = dst.IsExit == 0 ? -1 : 0;
            return dst;
        }


        /// <summary>
        /// 获取范式类型
        /// </summary>
        /// <param name="effect"></param>
        /// <returns></returns>
        public static NativeAnimAbstractType GetAbstactType(Effect effect)
        {
            // Reading the interop effect can throw; any exception is reported as emphasis instead
            // of being passed on.
            try
            {
                var replacer = new NativeAnimType((int)effect.EffectType, (int)effect.Exit);
                // A type code of 0 is classified from the effect's behaviors instead of by range.
                if (replacer.EffectTypeId == 0)
                {
                    return GetSpacialAbstractType(effect);
                }
                return replacer.GetAbstactType();
            }
            catch (Exception)
            {
                return NativeAnimAbstractType.Emphass;
            }
        }

        /// <summary>
        /// 分析自定义动画行为是否为一个特殊的类型。
        /// </summary>
        /// <param name="effect"></param>
        /// <returns></returns>
        /// <remarks>进入与强调都是属性动画，无法通过属性来判定。</remarks>
        private static NativeAnimAbstractType GetSpacialAbstractType(Effect effect)
        {
            // Office collections start at index 1, so Behaviors[1] is the only behavior here. A
            // single motion behavior counts as a path; more behaviors, or a single behavior of
            // another kind, are treated as entrance.
            if(effect.Behaviors.Count == 1)
            {
                // 路径动画或属性动画
                // 一个情形：当类型为路径动画时，直接确认路径是否为 Motion。
                if (effect.Behaviors[1].Type == MsoAnimType.msoAnimTypeMotion)
                {
                    return NativeAnimAbstractType.Path;
                }

            }
            return NativeAnimAbstractType.Enter;
        }
    }
}
