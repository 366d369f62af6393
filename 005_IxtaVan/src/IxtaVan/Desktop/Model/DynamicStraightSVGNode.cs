/*
 * Path segment with the same two control-point fields, CX1/CY1 and CX2/CY2, each set to zero when
 * constructed.
 */
namespace IxtaVan.Desktop.Model
{
    /// <summary>
    /// 链接直线的塞尔雷
    /// </summary>
    public class DynamicStraightSVGNode:BaseSVGNode
    {
        public float CX1;
        public float CY1;
        public float CX2;
        public float CY2;

        public DynamicStraightSVGNode()
        {
            CX1=0;
            CY1=0;
            CX2=0;
            CY2=0;
        }
    }
}
