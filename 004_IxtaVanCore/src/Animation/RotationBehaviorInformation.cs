/*
 * Describes a rotation animation by start angle, end angle and total angle, with reversing,
 * cloning and previewing built on the same CopyTo chain as the other behavior types; ToPreview
 * needs From and To to be set.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Core.Animation
{
    public class RotationBehaviorInformation : BehaviorInformation
    {
        /// <summary>
        /// 动画开始时角度
        /// </summary>
        public float? From { get; set; }

        /// <summary>
        /// 动画结束时角度
        /// </summary>
        public float? To { get; set; }

        /// <summary>
        /// 总共转动角度角度
        /// </summary>
        public float? By { get; set; }

        public RotationBehaviorInformation()
        {
            AnimType = (int)Microsoft.Office.Interop.PowerPoint.MsoAnimType.msoAnimTypeRotation;
        }

        /// <summary>
        /// Returns true when By is exactly 0 or above 9998, for example 10000; a null By fails both
        /// comparisons and gives false.
        /// </summary>
        public bool IsOnlyUseBy()
        {
            if (By == 0)
                return true;
            if (By > 9998)
                return true;
            return false;
        }

        public RotationBehaviorInformation(RotationBehaviorInformation information)
        {
            information.CopyTo(this);
        }

        public override void Reverse(float totalDuration)
        {
            base.Reverse(totalDuration);
            // Only the start and end angles swap; By is kept.
            var ft = this.To;
            To = From;
            From = ft;
        }

        protected override void CopyTo(TimeInformation dst)
        {
            if (dst is RotationBehaviorInformation)
            {
                base.CopyTo(dst);
                (dst as RotationBehaviorInformation).From = From;
                (dst as RotationBehaviorInformation).To = To;
                (dst as RotationBehaviorInformation).By = By;
            }
        }

        public override object Clone()
        {
            RotationBehaviorInformation information = new RotationBehaviorInformation(this);
            return information;
        }

        public override void ToPreview(ObjectState objectState, float second)
        {
            if (second < Timing.Delay)
                return;
            // Rotation moves linearly from From to To over the duration that follows the delay:
            // From 0, To 90, Delay 0, Duration 2 and second 1 give 45.
            var second2 = (second - Timing.Delay) / Timing.Duration;
            if (second2 > 1)
                second2 = 1;
            objectState.Rotation = ((To.Value - From.Value) * second2) + From.Value;
        }
    }
}
