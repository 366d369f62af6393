/*
 * Compares a PowerPoint effect with a native animation type by turning each into a behaviour code
 * string and matching the two strings case-insensitively. The two public overloads differ only in
 * argument order, so either side can be passed first.
 */
using IxtaVan.Core.Utils;

namespace IxtaVan.Core.Animation
{
    public class BehaviorCodeHelper
    {
        /// <summary>
        /// Ordinal, case-insensitive match: two nulls count as equal, and a null and a non-null
        /// string do not.
        /// </summary>
        private static bool Equal(string bhvcode1, string bhvcode2)
        {
            return string.Equals(bhvcode1, bhvcode2, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 比较 PowerPoint 动画对象 与 动画组件的 系统类型
        /// </summary>
        public static bool Equal(
            Microsoft.Office.Interop.PowerPoint.Effect effect,
            NativeAnimType nativeAnimType
        )
        {
            var left = AnimationHelper.CreateBehaviorCode(effect);
            var right = nativeAnimType.GetBehaviorCode();
            return Equal(left, right);
        }

        /// <summary>
        /// 比较 动画组件的 系统类型 与 PowerPoint 动画对象
        /// </summary>
        public static bool Equal(
            NativeAnimType nativeAnimType,
            Microsoft.Office.Interop.PowerPoint.Effect effect
        )
        {
            var left = nativeAnimType.GetBehaviorCode();
            var right = AnimationHelper.CreateBehaviorCode(effect);
            return Equal(left, right);
        }
    }
}
