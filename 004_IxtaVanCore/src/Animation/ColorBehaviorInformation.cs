/*
 * Holds a color animation's start, end and step colors as nullable ints, copied through CopyTo and
 * Clone, and this class adds no preview or reverse logic of its own.
 */
using System;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Core.Animation
{
    public class ColorBehaviorInformation : BehaviorInformation
    {
        public int? From { get; set; }
        public int? To { get; set; }
        public int? By { get; set; }

        public ColorBehaviorInformation()
            : base()
        {
            this.AnimType = (int)MsoAnimType.msoAnimTypeColor;
        }

        public ColorBehaviorInformation(ColorBehaviorInformation information)
        {
            information.CopyTo(this);
        }

        /// <summary>
        /// Copies the base fields and the three colors only when dst is a ColorBehaviorInformation,
        /// and otherwise leaves dst unchanged.
        /// </summary>
        protected override void CopyTo(TimeInformation dst)
        {
            if (dst is ColorBehaviorInformation)
            {
                base.CopyTo(dst);
                ((ColorBehaviorInformation)dst).From = this.From;
                ((ColorBehaviorInformation)dst).To = this.To;
                ((ColorBehaviorInformation)dst).By = this.By;
            }
        }

        public override object Clone()
        {
            return new ColorBehaviorInformation(this);
        }
    }
}
