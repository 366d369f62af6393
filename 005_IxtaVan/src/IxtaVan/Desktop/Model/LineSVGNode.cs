/*
 * Path segment holding one point, X and Y, both starting at zero.
 */
namespace IxtaVan.Desktop.Model
{
    /// <summary>
    /// Line的直线节点
    /// </summary>
    public class LineSVGNode:BaseSVGNode
    {
        public float X;
        public float Y;

        public LineSVGNode()
        {
            X=0;
            Y=0;
        }
    }
}
