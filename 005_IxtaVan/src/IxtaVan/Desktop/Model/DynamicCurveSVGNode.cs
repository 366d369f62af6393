/*
 * Path segment holding two control points, CX1/CY1 and CX2/CY2, all zero when built, with no end
 * point field.
 */
namespace IxtaVan.Desktop.Model
{
    /// <summary>
    /// 动态三次贝塞尔曲线
    /// 不需要最后的结束点
    /// </summary>
    public class DynamicCurveSVGNode:BaseSVGNode
    {
        public float CX1;
        public float CY1;
        public float CX2;
        public float CY2;

        public DynamicCurveSVGNode()
        {
            CX1=0;
            CY1=0;
            CX2=0;
            CY2=0;
        }
    }
}
