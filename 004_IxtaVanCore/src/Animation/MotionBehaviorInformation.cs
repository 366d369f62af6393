/*
 * Describes a motion animation either as straight start and end positions or as an SVG path in
 * slide-relative coordinates, and computes preview positions from whichever is set. In preview a
 * non-blank Path always takes precedence over FromX, ToX, FromY and ToY. Reversing passes a non-blank
 * path to SVGPathAnalyzer and otherwise swaps the start and end positions. Copies go through the protected
 * CopyTo chain used by the copy constructor and by Clone.
 */
using IxtaVan.Core.SVG;
using System.Numerics;

namespace IxtaVan.Core.Animation
{
    /// <summary>
    /// 自定义路径说明：
    /// <para/>
    /// FromX/Y * SlideHeight/Width = 自定义路径 x/y
    /// <para/>
    /// 最终结束 X/Y += ToX/Y + FromX/Y * SlideHeight/Width
    /// </summary>
    public class MotionBehaviorInformation : BehaviorInformation
    {
        /// <summary>
        /// 水平开始
        /// </summary>
        public float? FromX { get; set; }

        /// <summary>
        /// 水平结束
        /// </summary>
        public float? ToX { get; set; }

        /// <summary>
        /// 路径水平移动
        /// </summary>
        public float? ByX { get; set; }

        /// <summary>
        /// 垂直开始
        /// </summary>
        public float? FromY { get; set; }

        /// <summary>
        /// 垂直结束
        /// </summary>
        public float? ToY { get; set; }

        /// <summary>
        /// 路径垂直移动
        /// </summary>
        public float? ByY { get; set; }

        /// <summary>
        /// 自定义路径，使用 SVG 矢量路径表示，使用的坐标系是比例坐标系
        /// </summary>
        public string Path { get; set; }

        public MotionBehaviorInformation()
        {
            AnimType = (int)Microsoft.Office.Interop.PowerPoint.MsoAnimType.msoAnimTypeMotion;
        }

        public MotionBehaviorInformation(MotionBehaviorInformation information)
        {
            information.CopyTo(this);
        }

        /// <summary>
        /// Returns true for any ByX other than 0, including null, because a lifted comparison of
        /// null with 0 counts as unequal.
        /// </summary>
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
            // Path is copied as the same string reference, which is enough because strings are
            // immutable.
            if (dst is MotionBehaviorInformation)
            {
                base.CopyTo(dst);
                (dst as MotionBehaviorInformation).FromX = FromX;
                (dst as MotionBehaviorInformation).ToX = ToX;
                (dst as MotionBehaviorInformation).ByX = ByX;
                (dst as MotionBehaviorInformation).FromY = FromY;
                (dst as MotionBehaviorInformation).ToY = ToY;
                (dst as MotionBehaviorInformation).ByY = ByY;
                (dst as MotionBehaviorInformation).Path = Path;
            }
        }

        public override void Reverse(float totalDuration)
        {
            base.Reverse(totalDuration);
            if (string.IsNullOrWhiteSpace(Path))
            {
                var fromX = FromX; FromX = ToX; ToX = fromX;
                var fromY = FromY; FromY = ToY; ToY = fromY;
            }
            else
                Path = SVGPathAnalyzer.Reverse(Path);
        }

        public override object Clone()
        {
            var dst = new MotionBehaviorInformation(this);
            return dst;
        }

        public override void ToPreview(ObjectState objectState, float second)
        {
            if (second < Timing.Delay)
                return;
            // A blank path uses linear interpolation and needs all four position values set; for
            // example FromX 0, ToX 0.5, Delay 0, Duration 1 and second 0.5 give X 0.25.
            if(string.IsNullOrWhiteSpace(Path))
            {
                var second2 = System.Math.Min(1, (second - Timing.Delay) / Timing.Duration);
                objectState.X = ((ToX.Value - FromX.Value) * second2) + FromX.Value;
                objectState.Y = ((ToY.Value - FromY.Value) * second2) + FromY.Value;
            }
            else
            {
                var second2 = System.Math.Min(1, (second - Timing.Delay) / Timing.Duration);
                // The path string is parsed again on every preview call, and
                // SVGPathAnalyzer.GetPoint receives the same progress fraction that the linear
                // branch uses.
                var path = SVGPathAnalyzer.PrasePath(Path);
                var point = SVGPathAnalyzer.GetPoint(path, second2);
                objectState.X = point.X;
                objectState.Y = point.Y;
            }
        }
    }
}
