using System.Collections.Generic;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;
namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// 动效区块
    /// </summary>
    /// <remarks>
    /// 动效对象包装集合
    /// </remarks>
    public class EffectBlockRange
    {
        /// <summary>
        /// 动效集合
        /// </summary>
        public IEnumerable<PowerPoint.Effect> Effects;

        /// <summary>
        /// 开始时间
        /// </summary>
        public double MinValue { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public double MaxValue { get; set; }
    }
}
