/*
 * Scans a whole shape collection the same way a single tree does, but builds one tree for every
 * valid root rather than for one chosen shape. Each tree receives this forest's Nodes list before
 * BuildTree, so the node lists of all the trees gather into one. DepartArea follows straight away,
 * which leaves every tree ready for lookups and moves. The forest's own Areas and Root stay empty,
 * and adjusting, selecting, deleting and lookups are passed on to each tree in turn.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;
using ConnectorTools;

namespace IxtaVan.Desktop.Model
{
    public class ConnectorForest : ConnectorTree
    {
        public List<ConnectorTree> Trees;

        /// <summary>
        /// The implicit base constructor has already created Areas and Nodes, and IsValid stays
        /// false for the forest itself.
        /// </summary>
        public ConnectorForest(Shapes shapes)
        {
            this.Trees = new List<ConnectorTree>();

            this._shapes = shapes;
            Dictionary<int, int> _id = new Dictionary<int, int>(); //索引->id
            Dictionary<int, ConnectorHostNode> hostNodes = new Dictionary<int, ConnectorHostNode>();
            Dictionary<int, ConnectorInfo> connectors = new Dictionary<int, ConnectorInfo>();
            int l = shapes.Count;
            for (int i = 1; i <= l; i++)
            {
                Shape shp = shapes[i];
                _id.Add(i, shp.Id);
                if (ConnectorHelper.IsConnectorHost(shp))
                {
                    ConnectorHostNode mp = new ConnectorHostNode();
                    mp.ID = shp.Id;
                    mp.Index = i;
                    mp.Left = shp.Left;
                    mp.Top = shp.Top;
                    mp.Width = shp.Width;
                    mp.Height = shp.Height;
                    mp.VertexInfo = String.Join<int>(",", ConnectorHelper.GetHostedShapeIds(shp, false));

                    hostNodes.Add(mp.ID, mp);
                }
                else if (ConnectorHelper.IsConnector(shp))
                {
                    int[] ids = ConnectorHelper.GetConnectorHostIds(shp).ToArray();
                    ConnectorInfo cp = new ConnectorInfo();
                    cp.PID1 = ids[0];
                    cp.PID2 = ids[1];
                    cp.ID = shp.Id;
                    cp.Index = i;
                    cp.Orientation = ConnectorHelper.GetConnectorOrientation(shp);

                    connectors.Add(cp.ID, cp);
                }
                shp = null;
            }

            TempConnectInfo[,]
            m2d = new TempConnectInfo[l + 1, l + 1];
            //不使用(0,0)上的值。
            //这一个循环判断父子关系，索引关系和方向。
            foreach (ConnectorInfo cfo in connectors.Values)
            {
                if (!hostNodes.ContainsKey(cfo.PID1))
                {
                    continue;  //端点形状不在集合内（有可能不在当前页或已经删掉了）
                }
                if (!hostNodes.ContainsKey(cfo.PID2))
                {
                    continue;
                }
                hostNodes[cfo.PID1].Children.Add(hostNodes[cfo.PID2]);

                hostNodes[cfo.PID2].FormConnectorIndex = cfo.Index;

                hostNodes[cfo.PID2].Parent = hostNodes[cfo.PID1];

                m2d[hostNodes[cfo.PID1].Index, hostNodes[cfo.PID2].Index] = (TempConnectInfo)(cfo.Orientation + 1);
            }

            //主要任务：找到所有根节点，构造树。
            //遍历根节点。
            int[] roots = hostNodes.Values.Select(n => n.GetRoot().ID).Distinct().ToArray();
            // Roots are the distinct GetRoot IDs of every host. A host with no connectors counts
            // as its own root and is then skipped, because it has no outgoing direction.
            foreach (var roo in roots)
            {
                ConnectorHostNode r = hostNodes[roo];
                TempConnectInfo temp = GetTempConnectInfo(ref m2d, r.Index);
                // Both checks run from the root's position. A root whose tree branches in mixed
                // directions or reaches a node twice is skipped, and its shapes are left out of
                // every tree.
                bool valid = CheckValid(ref m2d, r.Index);

                if (!valid)
                    continue;

                if (temp == TempConnectInfo.None || temp == TempConnectInfo.Ignore)
                    continue;

                //構造樹
                var tree = new ConnectorTree(shapes, r, (ConnectorOrientation)(temp - 1));
                // The list must be shared before BuildTree runs, because BuildTree appends to
                // whichever list the tree holds.
                tree.Nodes = this.Nodes;
                this.Trees.Add(tree);
                tree.BuildTree();
                tree.DepartArea();
            }
        }

        private ConnectorForest(Shapes shapes, Shape shape)
        {
            this.Trees = new List<ConnectorTree>();
        }

        public override void AdjustShape()
        {
            foreach (var tree in Trees)
            {
                tree.AdjustShape();
            }
        }

        /// <summary>
        /// Layout works only per tree: calling Adjust on a forest reaches this override and throws,
        /// so Adjust must be called on each entry of Trees.
        /// </summary>
        protected override void AdjustCore(ConnectorHostNode node, ConnectorOrientation orientation, AdjustAlignment alignment, float innerMargin, float layerMargin)
        {
            throw new Exception("ConnectorForest.AdjustCore: 该方法无效。");
        }

        /// <summary>
        /// Each tree collects its own matches, so the combined IDs may repeat; DeleteShapes removes
        /// the repeats with Distinct before deleting.
        /// </summary>
        internal override int[] GetDescendantIdsToDelete(IEnumerable<int> ids)
        {
            List<int> result = new List<int>();
            foreach (var tree in Trees)
            {
                result.AddRange(tree.GetDescendantIdsToDelete(ids));
            }
            return result.ToArray();
        }

        public override void SelectShapes(IEnumerable<int> ids)
        {
            foreach (var tree in Trees)
            {
                tree.SelectShapes(ids);
            }
        }

        /// <summary>
        /// Trees are searched in the order they were built, and the first match wins.
        /// </summary>
        public override ConnectorHostNode GetNodeById(int id)
        {
            foreach (var tree in Trees)
            {
                var node = tree.GetNodeById(id);
                if (node != null)
                {
                    return node;
                }
            }
            return null;
        }
    }
}
