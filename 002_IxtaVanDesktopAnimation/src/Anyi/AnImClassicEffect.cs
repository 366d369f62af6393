/*
 * An effect that stores a recorded animation as EffectInformation together with a native effect
 * type, with a copy constructor that backs Clone.
 */
using System;
using System.Xml.Serialization;
using st = System.IO;

namespace IxtaVan.Desktop.Animation.Anyi
{
    public partial class AnImClassicEffect : AnyiEffectBase
    {
        /// <summary>
        /// 本有时间线对应的效果
        /// </summary>
        public Core.Animation.NativeAnimType NativeType { get; set; }

        /// <summary>
        /// Type is fixed to AnImFormat so that a serialized effect carries its kind.
        /// </summary>
        public AnImClassicEffect() : base()
        {
            this.Type = AnyiEffectType.AnImFormat;
        }

        /// <summary>
        /// Copies every base field and NativeType. PackResource is rebuilt through its copy
        /// constructor, and EffectInformation through its Clone; a null EffectInformation stays
        /// null.
        /// </summary>
        public AnImClassicEffect(AnImClassicEffect effect)
        {
            this.Type = effect.Type;
            this.Name = effect.Name;
            this.Description = effect.Description;
            this.Tags = effect.Tags;
            this.PackResource = new PackResource(effect.PackResource);
            if (effect.EffectInformation != null)
                this.EffectInformation = effect.EffectInformation.Clone() as Core.Animation.EffectInformation;
            this.NativeType = effect.NativeType;
        }

        public override object Clone()
        {
            return new AnImClassicEffect(this);
        }
    }
}
