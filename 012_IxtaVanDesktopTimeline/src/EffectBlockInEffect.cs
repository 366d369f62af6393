/*
 * Wraps one PowerPoint effect and exposes the name of the shape it animates as a caption.
 */
using System;
using IxtaVan.Desktop.Timeline;

using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using IxtaVan.Core;


namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// 动画中的时间段
    /// </summary>
    /// <remarks>
    /// 动画对象的快速访问
    /// </remarks>
    public class EffectBlockInEffect
    {
        /// <summary>
        /// 要快速访问的动画
        /// </summary>
        public PowerPoint.Effect Effect { get; set; }

        /// <summary>
        /// 获取标识
        /// </summary>
        /// <returns></returns>
        public string Caption { get { return GetCaption(); } }

        /// <summary>
        /// 获取标识名
        /// </summary>
        /// <returns></returns>
        private string GetCaption()
        {
            // A missing effect gives fixed text. A failed COM access to the shape gives the
            // exception's message instead of throwing, so reading Caption never raises.
            if (Effect == null)
            {
                return "对象未找到";
            }

            try
            {
                return Effect.Shape.Name;
            }
            catch (System.Exception e)
            {
                return e.Message;
            }
        }
    }
}
