/*
 * Holds a path as a list of nodes and reverses its drawing direction in place. Reverse checks
 * whether the last node is Z and then runs the closed or open routine. Both build a fresh node
 * list that replays each original segment backwards, taking the segment kind from its end node and
 * the target point from the node before it.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Core.SVG
{
    public class SVGPath
    {
        internal List<SVGBaseNode> Nodes;
        public SVGPath(string path)
        {
            var nodes = SVGPathAnalyzer.PrasePath(path);
            Nodes = new List<SVGBaseNode>(nodes);
        }

        public SVGPath(SVGPath path)
        {
            // The list is copied but the node objects are shared. Reverse builds new nodes and a
            // new list, so reversing one path leaves its copy unchanged.
            Nodes = new List<SVGBaseNode>(path.Nodes);
        }

        public override string ToString()
        {
            return string.Join(" ", Nodes);
        }

        /// <summary>
        /// 执行反向
        /// </summary>
        public void Reverse()
        {
            if (IsPathClose())
            {
                ReverseClosePath();
                return;
            }

                ReverseOpenPath();
        }

        private void ReverseClosePath()
        {
            // M A, L B, L C, L A, Z becomes M A, L C, L B, L A, Z. The start point stays fixed,
            // and because the loop begins at l-2 the Z node itself is not replayed.
            List<SVGBaseNode> nodes = new List<SVGBaseNode>(); //原数据翻转后的数组
            var l = Nodes.Count;

            //第一个点不用翻，直接拿第一个点作为M
            nodes.Add(new SVGMNode()
            {
                X = this.Nodes[0].X,
                Y = this.Nodes[0].Y,
            });

            // An implicit closing segment from the last drawn point back to the start is replayed
            // first, as a line to that last drawn point.
            if (Nodes[l - 2].X != Nodes[0].X || Nodes[l - 2].Y != Nodes[0].Y)
            {
                nodes.Add(new SVGLNode()
                {
                    X = Nodes[l - 2].X,
                    Y = Nodes[l - 2].Y,
                });
            }

            //从倒数第二个开始，到第一个，把坐标拿下来
            for (int i = l - 2; i >= 1; i--)
            {
                var node = Nodes[i];
                var oldNode = Nodes[i - 1];
                // An M inside the path is replayed as L, so reversed subpaths are joined by lines;
                // nodes of any other type, such as c or l, add nothing.
                if (node is SVGLNode)
                {
                    nodes.Add(new SVGLNode()
                    {
                        X = oldNode.X,
                        Y = oldNode.Y,
                    });
                }
                else if (node is SVGCNode)
                {
                    var curveNode = node as SVGCNode;
                    SVGCNode n = new SVGCNode()
                    {
                        X = oldNode.X,
                        Y = oldNode.Y,
                    };
                    n.Handles = curveNode.GetReverseHandles();

                    nodes.Add(n);
                }
                else if (node is SVGMNode)
                {
                    nodes.Add(new SVGLNode()
                    {
                        X = oldNode.X,
                        Y = oldNode.Y,
                    });
                }
            }

            nodes.Add(new SVGZNode()
            {
                X = this.Nodes[0].X,
                Y = this.Nodes[0].Y,
            });

            Nodes = nodes;
        }

        private void ReverseOpenPath()
        {
            List<SVGBaseNode> nodes = new List<SVGBaseNode>(); //原数据翻转后的数组
            // M A, L B, C(h) D becomes M D, C(reversed h) B, L A. The first node's own type is
            // never replayed, because the loop stops at 1.
            var l = Nodes.Count;

            //直接拿最后一个点作为M
            nodes.Add(new SVGMNode()
            {
                X = this.Nodes[l - 1].X,
                Y = this.Nodes[l - 1].Y,
            });

            //从最后一个开始，到第一个，把坐标拿下来
            for (int i = l - 1; i >= 1; i--)
            {
                var node = Nodes[i];
                var oldNode = Nodes[i - 1];
                if (node is SVGLNode)
                {
                    nodes.Add(new SVGLNode() 
                    {
                        X = oldNode.X,
                        Y = oldNode.Y,
                    });
                }
                else if (node is SVGCNode)
                {
                    var curveNode = node as SVGCNode;
                    nodes.Add(new SVGCNode()
                    {
                        X = oldNode.X,
                        Y = oldNode.Y,
                        Handles = curveNode.GetReverseHandles(),
                    });
                }
                else if (node is SVGMNode)
                {
                    nodes.Add(new SVGLNode()
                    {
                        X = oldNode.X,
                        Y = oldNode.Y,
                    });
                }
            }

            Nodes = nodes;
        }

        private bool IsPathClose()
        {
            // Enumerable.Last throws on an empty node list.
            return Nodes.Last() is SVGZNode;
        }
    }
}
