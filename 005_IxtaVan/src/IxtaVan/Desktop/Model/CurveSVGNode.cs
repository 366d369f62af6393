/*
 * Path segment holding two control points plus an end point, EX/EY; the constructor sets all six
 * coordinates to zero.
 */
namespace IxtaVan.Desktop.Model
{
    /// <summary>
    /// 三次贝塞尔曲线
    /// </summary>
    public class CurveSVGNode:BaseSVGNode
    {
        public float CX1;
        public float CY1;
        public float CX2;
        public float CY2;
        public float EX;
        public float EY;

        public CurveSVGNode()
        {
            CX1=0;
            CY1=0;
            CX2=0;
            CY2=0;
            EX=0;
            EY=0;
        }
    }
}
