/*
 * Holds a set of native animation type names that are not to be recorded. Default is prefilled
 * with four scale-type names, and callers check a type name or a PowerPoint effect against the
 * set.
 */
using IxtaVan.Core.Utils;
using System.Collections.Generic;

namespace IxtaVan.Core.Animation
{
    /// <summary>
    /// 放大缩小类的动画列表
    /// </summary>
    internal class ScaleEffectList
    {
        /// <summary>
        /// 默认的列表，包含全部的不应该录制的成员
        /// </summary>
        public static ScaleEffectList Default = CreateDefault();

        //条目列表
        private HashSet<string> _list = new HashSet<string>();

        /// <summary>
        /// 检测某个动画类型是否是 放大缩小类的动画
        /// </summary>
        /// <param name="nativeAnimTypeName">动画类型名字</param>
        /// <returns>是否是 放大缩小类 的动画</returns>
        public bool IsScaleEffect(string nativeAnimTypeName)
        {
            // A null, empty or whitespace name is never treated as a scale effect.
            if (string.IsNullOrWhiteSpace(nativeAnimTypeName))
            {
                return false;
            }
            return _list.Contains(nativeAnimTypeName);
        }

        public bool CanRecord(Microsoft.Office.Interop.PowerPoint.Effect eff)
        {
            // Names are matched exactly; if resolving the effect's native type throws, the effect
            // is allowed to be recorded.
            try
            {
                var anim = AnimationHelper.GetNativeAnimType(eff);
                var name = anim.Name;
                return !_list.Contains(name);
            }
            catch (System.Exception)
            {
                return true;
            }
        }

        private static ScaleEffectList CreateDefault()
        {
            var res = new ScaleEffectList
            {
                _list = { "弹跳进入", "弹跳退出", "放大缩小", "脉冲" }
            };
            return res;
        }
    }
}
