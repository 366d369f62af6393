/*
 * Converts path text into typed path nodes and back, and turns PowerPoint freeform shapes into the
 * same node form. Text is first split into command letters and number tokens. Those tokens are
 * then walked with the current command letter to build move, line, cubic curve and close nodes,
 * including commands that are repeated without a letter. Freeform shapes are read node by node:
 * each curve's two control points and end point fold into one curve node, and a line back to a
 * subpath start becomes a close node. The node arrays feed the length, point lookup and tweening
 * helpers, and tweening expects two arrays that pass the similarity check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Office.Interop.PowerPoint;

using System.Numerics;

namespace IxtaVan.Core.SVG
{
    public static class SVGPathAnalyzer
    {
        /// <summary>
        /// Splits path text into tokens. Each command letter becomes its own token, numbers are cut
        /// at spaces, letters and minus signs, and a minus stays with the number it starts. For
        /// example "M10-5L3 4Z" gives M, 10, -5, L, 3, 4, Z.
        /// </summary>
        public static string[] SplitSVGData(string data)
        {
            // Uppercase exponents are lowered so that the exponent check below, which only tests
            // for a lowercase e, also covers them.
            data = data.Replace("E-", "e-");

            int length = data.Length;

            // startIndex marks where the pending number token begins and is moved past every
            // separator that is met.
            int startIndex = 0;
            List<string> ret = new List<string>();


            for (int i = 0; i < length; i++)
            {
                char c = data[i];
                if (Char.IsLetter(c) || c == ' ' || c == '-')
                {
                    // A lowercase e is an exponent marker, so it never ends a token or becomes a
                    // command. Skipping the next character keeps the sign in 1e-5 inside the
                    // number instead of starting a new token.
                    if (c == 'e')
                    {
                        i++;
                        continue;
                    }

                    int len = i - startIndex;
                    if (len != 0)
                        ret.Add(data.Substring(startIndex, len));

                    switch (c)
                    {
                        case ' ':
                            break;
                        case '-':
                            break;
                        default:
                            ret.Add(c.ToString());
                            break;
                    }

                    // A minus sign opens the next number, so it is kept as that token's first
                    // character; spaces and letters are not.
                    if (c == '-')
                        startIndex = i;
                    else
                        startIndex = i + 1;
                }

            }
            // A number that ends the text has no separator after it.
            if (startIndex < length)
                ret.Add(data.Substring(startIndex));

            return ret.ToArray();
        }
        /// <summary>
        /// Builds nodes from path text by tracking the current command letter. The index i points
        /// at the token being read. Command branches read their numbers by pre-incrementing and
        /// stop on the last token they consumed, so the shared i++ at the end moves on to the next
        /// token.
        /// </summary>
        public static SVGBaseNode[] PrasePath(string path)
        {

            List<SVGBaseNode> nodes = new List<SVGBaseNode>();
            string[] parts = SplitSVGData(path);

            int i = 0;
            int length = parts.Length;
            // first holds the start of the current subpath so a close command can return to it; it
            // stays at the origin until a move is read.
            SVGBaseNode first = new SVGBaseNode() { X = 0, Y = 0 };
            char current = '0';
            while (i < length)
            {
                string data = parts[i];
                if (Char.IsLetter(data[0]))
                {
                    current = data[0];

                    if (current == 'm')
                    {

                        nodes.Add(new SVGmNode()
                        {
                            X = float.Parse(parts[++i]),
                            Y = float.Parse(parts[++i]),
                        });
                        first = nodes[nodes.Count - 1];
                    }
                    if (current == 'M')
                    {

                        nodes.Add(new SVGMNode()
                        {
                            X = float.Parse(parts[++i]),
                            Y = float.Parse(parts[++i]),
                        });
                        first = nodes[nodes.Count - 1];
                    }
                    if (current == 'c')
                    {
                        nodes.Add(LoadSVGcNode(parts, ref i));
                    }
                    if (current == 'C')
                    {
                        nodes.Add(LoadSVGCNode(parts, ref i));
                    }
                    if (current == 'l')
                    {
                        nodes.Add(new SVGlNode()
                        {
                            X = float.Parse(parts[++i]),
                            Y = float.Parse(parts[++i])
                        });
                    }
                    if (current == 'L')
                    {
                        nodes.Add(new SVGLNode()
                        {
                            X = float.Parse(parts[++i]),
                            Y = float.Parse(parts[++i])
                        });
                    }
                    if (current == 'Z')
                    {
                        nodes.Add(new SVGZNode()
                        {

                            X = first.X,
                            Y = first.Y
                        });
                    }
                    // E places a node at the position of the last node read, so at least one node
                    // must come before it.
                    if (current == 'E')
                    {
                        nodes.Add(new SVGENode()
                        {
                            X = nodes.Last().X,
                            Y = nodes.Last().Y
                        });

                    }
                    i++;
                }
                else
                {
                    // A number with no letter before it repeats the current command. After a relative
                    // move or line it is read as a relative line node, and after an absolute move,
                    // line, close or E as an absolute line node. It consumes two
                    // numbers with post-increment, since i already sits on the first one.
                    if (current == 'm' || current == 'l')
                    {
                        nodes.Add(new SVGlNode()
                        {
                            X = float.Parse(parts[i++]),
                            Y = float.Parse(parts[i++]),
                        });
                        continue;
                    }
                    if (current == 'M' || current == 'L' || current == 'Z' || current == 'E')
                    {
                        nodes.Add(new SVGLNode()
                        {
                            X = float.Parse(parts[i++]),
                            Y = float.Parse(parts[i++]),
                        });
                        continue;
                    }
                    // The curve loaders pre-increment i, so stepping back one makes them start on
                    // this number; the i++ below then moves past the last token they read.
                    i--;

                    if (current == 'c')
                    {
                        nodes.Add(LoadSVGcNode(parts, ref i));
                    }
                    if (current == 'C')
                    {
                        nodes.Add(LoadSVGCNode(parts, ref i));
                    }
                    // Numbers under any other command are skipped so the walk always moves on.
                    if (current != 'c' && current != 'C')
                        i++;
                    i++;

                }
            }

            return nodes.ToArray();
        }

        /// <summary>
        /// Reads one absolute cubic from the six numbers after the command token: two control
        /// points, then the end point. With tokens C 1 2 3 4 5 6 and i on C, Handles becomes
        /// 1,2,3,4, X is 5, Y is 6, and i is left on the 6.
        /// </summary>
        private static SVGCNode LoadSVGCNode(string[] parts, ref int i)
        {
            var node = new SVGCNode();
            int startIndex = ++i;
            int endIndex = startIndex + 6 - 1;
            int handleCount = endIndex - startIndex + 1 - 2;

            node.X = float.Parse(parts[endIndex - 1]);
            node.Y = float.Parse(parts[endIndex]);

            node.Handles = new float[handleCount];
            for (int j = 0; j < handleCount; j++) node.Handles[j] = float.Parse(parts[startIndex + j]);

            i = endIndex;

            return node;
        }

        /// <summary>
        /// Uses the same six-number layout as LoadSVGCNode but produces the relative curve node
        /// type.
        /// </summary>
        private static SVGcNode LoadSVGcNode(string[] parts, ref int i)
        {
            var node = new SVGcNode();
            int startIndex = ++i;
            int endIndex = startIndex + 6 - 1;
            int handleCount = endIndex - startIndex + 1 - 2;

            node.X = float.Parse(parts[endIndex - 1]);
            node.Y = float.Parse(parts[endIndex]);

            node.Handles = new float[handleCount];
            for (int j = 0; j < handleCount; j++) node.Handles[j] = float.Parse(parts[startIndex + j]);

            i = endIndex;

            return node;
        }

        public static SVGBaseNode[] PrasePathFromXml(Shape shape)
        {
            return null;
        }

        /// <summary>
        /// Reads a PowerPoint freeform into nodes using its 1-based Nodes and Points, where Points
        /// column 1 is x and column 2 is y. A null or non-freeform shape yields an empty array.
        /// </summary>
        public static SVGBaseNode[] PrasePath(Shape shape)
        {
            List<SVGBaseNode> nodes = new List<SVGBaseNode>();

            if (shape == null) return nodes.ToArray();
            if (shape.Type != Microsoft.Office.Core.MsoShapeType.msoFreeform) return nodes.ToArray();

            int i = 1;
            int count = shape.Nodes.Count;


            // The first shape node always starts the path as an absolute move, and its point
            // becomes the first subpath start.
            nodes.Add(new SVGMNode
            {
                X = shape.Nodes[1].Points[1, 1],
                Y = shape.Nodes[1].Points[1, 2]
            });

            float firstX = nodes[nodes.Count - 1].X;
            float firstY = nodes[nodes.Count - 1].Y;

            for (i = 2; i <= count; i++)
            {
                var node = shape.Nodes[i];
                int index = i;

                // A curve segment spans three shape nodes: this one and the next are control
                // points, and the one after is the end point. With the curve at node 2, the
                // handles come from nodes 2 and 3 and the end from node 4. i becomes 4, so the
                // loop resumes at 5.
                if (node.SegmentType == Microsoft.Office.Core.MsoSegmentType.msoSegmentCurve)
                {
                    i = i + 2;

                    var node1 = shape.Nodes[index + 2];
                    var node2 = shape.Nodes[index];
                    var node3 = shape.Nodes[index + 1];


                    float ax = node2.Points[1, 1];
                    float ay = node2.Points[1, 2];

                    float bx = node3.Points[1, 1];
                    float by = node3.Points[1, 2];

                    float cx = node1.Points[1, 1];
                    float cy = node1.Points[1, 2];

                    nodes.Add(new SVGCNode
                    {
                        X = cx,
                        Y = cy,
                        Handles = new float[]
                        {
                            ax,ay,bx,by
                        }
                    });
                }
                else
                {
                    var node1 = shape.Nodes[index];
                    nodes.Add(new SVGLNode
                    {
                        X = node1.Points[1, 1],
                        Y = node1.Points[1, 2],
                    });
                }

                // A line or move that lands back on the subpath start is replaced by a close node
                // at that point, while a curve ending there stays a curve.
                if (nodes[nodes.Count - 1].X == firstX && nodes[nodes.Count - 1].Y == firstY)
                {
                    if ((nodes[nodes.Count - 1] as SVGLNode) != null
                        || (nodes[nodes.Count - 1] as SVGlNode) != null
                        || (nodes[nodes.Count - 1] as SVGMNode) != null
                        || (nodes[nodes.Count - 1] as SVGmNode) != null)
                    {
                        nodes[nodes.Count - 1] = new SVGZNode
                        {
                            X = nodes[nodes.Count - 1].X,
                            Y = nodes[nodes.Count - 1].Y
                        };

                        // When more nodes follow, the next one opens a new subpath. It is read as
                        // an absolute move and skipped by the extra i++, and it becomes the start
                        // that later closings compare against.
                        if (i + 1 < count)
                        {
                            nodes.Add(new SVGMNode
                            {
                                X = shape.Nodes[i + 1].Points[1, 1],
                                Y = shape.Nodes[i + 1].Points[1, 2]
                            });

                            i++;

                            firstX = nodes[nodes.Count - 1].X;
                            firstY = nodes[nodes.Count - 1].Y;
                        }
                    }
                }
            }

            return nodes.ToArray();
        }

        /// <summary>
        /// Parses the text into an SVGPath, reverses it and writes it back, so the result uses that
        /// class's text form.
        /// </summary>
        public static string Reverse(string pathData)
        {
            var path = new SVGPath(pathData);

            path.Reverse();

            return path.ToString();
        }

        /// <summary>
        /// Joins each node's text form with a space after every node, including the last, so
        /// non-empty output ends with a space.
        /// </summary>
        public static string GetPathData(IEnumerable<SVGBaseNode> nodes)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var node in nodes)
            {
                builder.Append(node.ToString() + " ");
            }

            return builder.ToString();
        }



        /// <summary>
        /// Returns the total path length as computed by SVGBaseNode.GetDistance.
        /// </summary>
        public static float GetDistance(SVGBaseNode[] nodes)
        {
            return SVGBaseNode.GetDistance(nodes);
        }

        /// <summary>
        /// Passes the nodes and progress to SVGBaseNode.GetPosition and packs its x and y outputs
        /// into a Vector2.
        /// </summary>
        public static Vector2 GetPoint(SVGBaseNode[] nodes, float progress)
        {
            float x, y;
            SVGBaseNode.GetPosition(nodes, progress, out x, out y);
            return new Vector2(x, y);
        }

        /// <summary>
        /// Two paths match when they have the same node count and the exact same runtime type at
        /// every index, so a relative and an absolute line do not match. Coordinates are not
        /// compared. CreateTween relies on this check holding for its inputs.
        /// </summary>
        public static bool IsSimilar(SVGBaseNode[] nodes1, SVGBaseNode[] nodes2)
        {
            int count1 = nodes1.Length;
            int count2 = nodes2.Length;

            if (count1 != count2) return false;

            for (int i = 0; i < count1; i++)
            {
                if (nodes1[i].GetType() != nodes2[i].GetType()) return false;
            }

            return true;
        }

        /// <summary>
        /// Blends two matching paths component by component as (b - a) * progress + a, keeping the
        /// node types of nodes1. For example, X going from 10 to 30 at progress 0.25 gives 15.
        /// Curve nodes also blend all four handle values. A node of any type not handled below,
        /// such as SVGENode, leaves its slot null.
        /// </summary>
        public static SVGBaseNode[] CreateTween(SVGBaseNode[] nodes1, SVGBaseNode[] nodes2, float progress)
        {
            // The result length comes from nodes1, so nodes2 must be at least as long.
            int count = nodes1.Length;
            var nodes = new SVGBaseNode[count];

            for (int i = 0; i < count; i++)
            {
                var node1 = nodes1[i];
                var node2 = nodes2[i];


                if (node1 is SVGCNode)
                {
                    var n1 = node1 as SVGCNode;
                    var n2 = node2 as SVGCNode;

                    var newNode = new SVGCNode()
                    {
                        X = (n2.X - n1.X) * progress + n1.X,
                        Y = (n2.Y - n1.Y) * progress + n1.Y,
                    };

                    // Exactly four handle values are blended, matching the two control points that
                    // the curve loaders store.
                    newNode.Handles = new float[4];
                    for (int j = 0; j < 4; j++)
                    {
                        newNode.Handles[j] = (n2.Handles[j] - n1.Handles[j]) * progress + n1.Handles[j];
                    }

                    nodes[i] = newNode;
                }
                else if (node1 is SVGcNode)
                {
                    var n1 = node1 as SVGcNode;
                    var n2 = node2 as SVGcNode;

                    var newNode = new SVGcNode()
                    {
                        X = (n2.X - n1.X) * progress + n1.X,
                        Y = (n2.Y - n1.Y) * progress + n1.Y,
                    };

                    newNode.Handles = new float[4];
                    for (int j = 0; j < 4; j++)
                    {
                        newNode.Handles[j] = (n2.Handles[j] - n1.Handles[j]) * progress + n1.Handles[j];
                    }

                    nodes[i] = newNode;
                }
                else if (node1 is SVGlNode)
                {
                    // Line, move and close nodes carry only X and Y, so reading them through the
                    // base type is enough.
                    var n1 = node1;
                    var n2 = node2;

                    var newNode = new SVGlNode()
                    {
                        X = (n2.X - n1.X) * progress + n1.X,
                        Y = (n2.Y - n1.Y) * progress + n1.Y,
                    };

                    nodes[i] = newNode;
                }
                else if (node1 is SVGLNode)
                {
                    var n1 = node1;
                    var n2 = node2;

                    var newNode = new SVGLNode()
                    {
                        X = (n2.X - n1.X) * progress + n1.X,
                        Y = (n2.Y - n1.Y) * progress + n1.Y,
                    };

                    nodes[i] = newNode;
                }
                else if (node1 is SVGMNode)
                {
                    var n1 = node1;
                    var n2 = node2;

                    var newNode = new SVGMNode()
                    {
                        X = (n2.X - n1.X) * progress + n1.X,
                        Y = (n2.Y - n1.Y) * progress + n1.Y,
                    };

                    nodes[i] = newNode;
                }
                else if (node1 is SVGmNode)
                {
                    var n1 = node1;
                    var n2 = node2;

                    var newNode = new SVGmNode()
                    {
                        X = (n2.X - n1.X) * progress + n1.X,
                        Y = (n2.Y - n1.Y) * progress + n1.Y,
                    };

                    nodes[i] = newNode;
                }
                else if (node1 is SVGZNode)
                {
                    var n1 = node1;
                    var n2 = node2;

                    var newNode = new SVGZNode()
                    {
                        X = (n2.X - n1.X) * progress + n1.X,
                        Y = (n2.Y - n1.Y) * progress + n1.Y,
                    };

                    nodes[i] = newNode;
                }
            }

            return nodes;
        }
    }
}
