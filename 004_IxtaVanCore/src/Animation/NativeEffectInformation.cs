/*
 * Describes a built-in PowerPoint animation effect by its effect kind, string arguments and exit
 * flag, and can turn it into an artificial effect with an explicit behaviour list. Only
 * grow/shrink can be converted. CanConvertToArtifical and Artificalize both test for it, and
 * Artificalize throws for every other kind, so callers should check first.
 */
using Ap = Microsoft.Office.Interop.PowerPoint;

using MSO = Microsoft.Office.Core;

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxtaVan.Core.Animation
{
    public class NativeEffectInformation : EffectInformation
    {
        public bool CanConvertToArtifical()
        {
            return AnimEffect == Ap.MsoAnimEffect.msoAnimEffectGrowShrink;
        }

        /// <summary>
        /// Builds an artificial copy that keeps the shared effect fields and holds a single scale
        /// behaviour, running from 100 to the two parsed arguments.
        /// </summary>
        private ArtificialEffectInformation ConvertGrowShrink()
        {
            var r = new ArtificialEffectInformation();
            CopyTo(this, r);

            r.BehaviorInformationList = new List<BehaviorInformation>();

            // Arguments must hold at least two numbers, parsed with the current culture. For
            // example {"150","50"} gives a scale from 100,100 to 150,50, with ByX and ByY set to
            // the same targets.
            float byX = float.Parse(Arguments[0]);
            float byY = float.Parse(Arguments[1]);

            var bhv = new ScaleBehaviorInformation
            {
                FromX = 100,
                FromY = 100,
                ToX = byX,
                ToY = byY,
                ByX = byX,
                ByY = byY
            };
            r.BehaviorInformationList.Add(bhv);
            return r;
        }

        public Ap.MsoAnimEffect AnimEffect { get; set; }



        /// <summary>
        /// 动画效果参数，有些动画效果会用这个参数。
        /// </summary>
        public string[] Arguments { get; set; }

        public MSO.MsoTriState? Exit { get; set; }

        protected override void CopyTo(TimeInformation dst)
        {
            // When the target is another type, nothing is copied at all, base fields included.
            if (dst is NativeEffectInformation r)
            {
                base.CopyTo(dst);
                r.AnimEffect = AnimEffect;
                // A null array leaves the target's Arguments untouched. Otherwise the target gets
                // its own array, so replacing an entry in one doesn't change the other.
                if (Arguments != null)
                    r.Arguments = Arguments.Clone() as string[];
                r.Exit = Exit;
            }
        }

        public override void Reverse()
        {
            throw new NotImplementedException("原生动画的逆转方式过于复杂，需要为每个类型都作出特化，暂未实装。");
        }

        public ArtificialEffectInformation Artificalize()
        {
            if (AnimEffect == Ap.MsoAnimEffect.msoAnimEffectGrowShrink)
            {
                return ConvertGrowShrink();
            }
            throw new Exception("暂时没有该原生动画的内容转换。");
        }

        public override object Clone()
        {
            var r = new NativeEffectInformation();
            CopyTo(r);
            return r;
        }
    }
}
