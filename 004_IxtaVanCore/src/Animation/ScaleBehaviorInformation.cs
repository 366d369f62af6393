/*
 * Describes a scale animation by optional start, end and total ratios on each axis, and supports
 * normalizing, reversing, cloning and previewing it. All copying goes through the protected CopyTo
 * chain: the copy constructor asks the source to fill the new object, and Clone uses that
 * constructor. ToPreview reads FromX, ToX, FromY and ToY through Value, so all four must be set
 * before previewing.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Core.Animation
{
    public class ScaleBehaviorInformation : BehaviorInformation
    {
        /// <summary>
        /// 动画开始时水平比例。
        /// </summary>
        public float? FromX { get; set; }

        /// <summary>
        /// 动画结束时水平比例。
        /// </summary>
        public float? ToX { get; set; }

        /// <summary>
        /// 总共缩放比例
        /// </summary>
        public float? ByX { get; set; }

        /// <summary>
        /// 动画开始时垂直比例。
        /// </summary>
        public float? FromY { get; set; }

        /// <summary>
        /// 动画结束时垂直比例。
        /// </summary>
        public float? ToY { get; set; }

        /// <summary>
        /// 总共缩放比例
        /// </summary>
        public float? ByY { get; set; }

        public ScaleBehaviorInformation()
        {
            AnimType = (int)Microsoft.Office.Interop.PowerPoint.MsoAnimType.msoAnimTypeScale;
        }

        /// <summary>
        /// When ByX or ByY is positive and either start ratio is zero, both starts become 1 and the
        /// ends take the By values. For example, FromX 0, ByX 2 and ByY 2 give From 1 and To 2 on
        /// both axes. A null By compares as false, so a null ByY is copied into ToY as null.
        /// </summary>
        public void Normalize()
        {
            if(ByX > 0f || ByY > 0f)
            {
                if (FromX == 0f || FromY == 0f)
                {
                    FromX = 1;
                    FromY = 1;
                    ToX = ByX;
                    ToY = ByY;
                }
            }
        }

        public ScaleBehaviorInformation(ScaleBehaviorInformation information)
        {
            information.CopyTo(this);
        }

        public override void Reverse(float totalDuration)
        {
            base.Reverse(totalDuration);

            // Only the start and end ratios swap; ByX and ByY stay as they are.
            var ftX = FromX;
            var ftY = FromY;

            FromX = ToX;
            FromY = ToY;
            ToX = ftX;
            ToY = ftY;
        }

        public bool IsOnlyUseByX()
        {
            return ByX != 0;
        }

        public bool IsOnlyUseByY()
        {
            return ByY != 0;
        }

        protected override void CopyTo(TimeInformation dst)
        {
            if (dst is ScaleBehaviorInformation)
            {
                base.CopyTo(dst);
                (dst as ScaleBehaviorInformation).FromX = FromX;
                (dst as ScaleBehaviorInformation).ToX = ToX;
                (dst as ScaleBehaviorInformation).ByX = ByX;
                (dst as ScaleBehaviorInformation).FromY = FromY;
                (dst as ScaleBehaviorInformation).ToY = ToY;
                (dst as ScaleBehaviorInformation).ByY = ByY;
            }
        }

        public override object Clone()
        {
            ScaleBehaviorInformation information = new ScaleBehaviorInformation(this);
            return information;
        }

        public override void ToPreview(ObjectState objectState, float second)
        {
            if (second < Timing.Delay)
                return;
            // Progress is the time since the delay as a fraction of the duration, capped at 1: Delay 1,
            // Duration 2 and second 2 give 0.5, so FromX 1 and ToX 3 give ScaleX 2.
            var second2 = (second - Timing.Delay) / Timing.Duration;
            if (second2 > 1)
                second2 = 1;
            objectState.ScaleX = ((ToX.Value - FromX.Value) * second2) + FromX.Value;
            objectState.ScaleY = ((ToY.Value - FromY.Value) * second2) + FromY.Value;
        }
    }
}
