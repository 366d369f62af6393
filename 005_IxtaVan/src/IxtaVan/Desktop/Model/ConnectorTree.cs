/*
 * Reads one shape collection into a model of host shapes joined by connectors. It checks that the
 * part holding a chosen shape forms a tree running in a single direction, and splits the root's
 * children into two areas by which side of the root's centre they lie on. The constructor must
 * leave IsValid true before BuildTree, which numbers layers and fills Nodes. DepartArea then
 * creates the areas, and adjusting, selecting, lookups, deletes and moves are all forwarded to
 * those areas. Node Index values are 1-based positions in the shape collection and are used to
 * reach the shapes again.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;
using ConnectorTools;

namespace IxtaVan.Desktop.Model
{
    public class ConnectorTree
    {
        /// <summary>
        /// The collection that every node Index refers to; deletes and hosted-ID writes go through
        /// it, so its order must stay as it was when the tree was read.
        /// </summary>
        protected Shapes _shapes;

        /// <summary>
        /// 树是否有效
        /// </summary>
        public bool IsValid
        {
            get;
            private set;
        }

        /// <summary>
        /// Filled only by DepartArea: index 0 is the Nav side (left or above), index 1 the Pos side
        /// (right or below).
        /// </summary>
        public List<ConnectorHostArea> Areas;
        public ConnectorOrientation Orientation;

        public List<ConnectorHostNode> Nodes;

        public ConnectorHostNode Root;

        public ConnectorTree()
        {
            this.Areas = new List<ConnectorHostArea>();
            this.Nodes = new List<ConnectorHostNode>();
        }

        /// <summary>
        /// Used for a root that has already been checked: IsValid is set with no check, and the
        /// tree works on a copy of the given root.
        /// </summary>
        internal ConnectorTree(Shapes shapes, ConnectorHostNode root, ConnectorOrientation orientation)
        {
            this.Areas = new List<ConnectorHostArea>();
            this.Nodes = new List<ConnectorHostNode>();
            this._shapes = shapes;
            this.Root = root.Copy();
            this.Orientation = orientation;
            this.IsValid = true;
        }

        /// <summary>
        /// 根据形状集合和根节点构造一棵树。
        /// </summary>
        public ConnectorTree(Shapes shapes, Shape rootShp)
        {
            this.Areas = new List<ConnectorHostArea>();
            this.Nodes = new List<ConnectorHostNode>();
            this._shapes = shapes;

            Dictionary<int, int> _id = new Dictionary<int, int>(); //索引->id
            Dictionary<int, ConnectorHostNode> hostNodes = new Dictionary<int, ConnectorHostNode>();
            Dictionary<int, ConnectorInfo> connectors = new Dictionary<int, ConnectorInfo>();
            // Every shape is visited by 1-based position. Hosts become nodes keyed by shape ID,
            // connectors become parent-child records, and other shapes are ignored.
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
                    // The first host ID is taken as the parent end and the second as the child
                    // end, so at least two IDs are expected.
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

            //主要任务：找到根节点，构造树。
            ConnectorHostNode r = null;


            // Cells are addressed by 1-based shape position, with the parent as row and the child
            // as column, hence the size l + 1. Each cell holds the connector orientation shifted
            // up by one. Unwritten cells keep the enum default, which the checks below read as
            // None, and temp - 1 later undoes the shift.
            TempConnectInfo[,]
            m2d = new TempConnectInfo[l + 1, l + 1];
            //不使用(0,0)上的值。
            //这一个循环判断父子关系，索引关系和方向。
            foreach (ConnectorInfo cfo in connectors.Values)
            {
                // A connector counts only when both of its ends are hosts in this collection.
                if (!hostNodes.ContainsKey(cfo.PID1))
                {
                    continue;  //端点形状不在集合内（有可能不在当前页或已经删掉了）
                }
                if (!hostNodes.ContainsKey(cfo.PID2))
                {
                    continue;
                }
                hostNodes[cfo.PID1].Children.Add(hostNodes[cfo.PID2]);

                // When a child ends several connectors, the last one processed sets
                // FormConnectorIndex and Parent, while every parent still lists the child.
                hostNodes[cfo.PID2].FormConnectorIndex = cfo.Index;

                hostNodes[cfo.PID2].Parent = hostNodes[cfo.PID1];

                m2d[hostNodes[cfo.PID1].Index, hostNodes[cfo.PID2].Index] = (TempConnectInfo)(cfo.Orientation + 1);
            }

            // If the chosen shape is not a host, Root stays null and IsValid keeps its default of
            // false, so BuildTree will throw.
            if (hostNodes.ContainsKey(rootShp.Id))
            {
                ConnectorHostNode ra = hostNodes[rootShp.Id].GetRoot();
                r = ra;
                Root = ra;

                if (r != null)
                {
                    IsValid = CheckValid(ref m2d, r.Index);
                }
            }


            if (IsValid)
            {
                //构造树。
                TempConnectInfo temp = GetTempConnectInfo(ref m2d, Root.Index);
                // A root with no outgoing connector yields None, which makes the tree invalid;
                // Ignore does the same.
                if (temp == TempConnectInfo.None || temp == TempConnectInfo.Ignore) IsValid = false;
                else Orientation = (ConnectorOrientation)(temp - 1);
            }
        }

        /// <summary>
        /// 构造树。
        /// </summary>
        public void BuildTree()
        {
            if (!IsValid) throw new Exception("ConnectorTree.BuildTree: 无法构建此结构。");
            SetLayerID(Root, 0);
            AddTreeToList(Root);
        }

        private void SetLayerID(ConnectorHostNode c, int layeridx)
        {
            c.Layer = layeridx;

            for (int i = 0; i < c.Children.Count; i++)
            {
                SetLayerID(c.Children[i], layeridx + 1);
            }
        }

        /// <summary>
        /// Depth-first pre-order: each node is passed through Resort before it is added, so its
        /// children are visited in their resorted order.
        /// </summary>
        private void AddTreeToList(ConnectorHostNode c)
        {
            c.Resort();
            Nodes.Add(c);
            for (int i = 0; i < c.Children.Count; i++)
            {
                AddTreeToList(c.Children[i]);
            }

        }


        /// <summary>
        /// 划分区域。
        /// </summary>
        public void DepartArea()
        {
            // With a horizontal tree, a child whose centre x is at or left of the root's centre x
            // goes to ar0, and any other child to ar1. Example: a root at Left 100 with Width 200
            // has its centre at 200. A child at Left 50, Width 100 (centre 100) goes to ar0, and
            // one at Left 180, Width 60 (centre 210) goes to ar1.
            if (Orientation == ConnectorOrientation.Horizontal)
            {
                //水平方向.

                ConnectorHostArea ar0 = new ConnectorHostArea();
                ar0.FaceDirect = ConnectorFaceDirect.Nav;
                ar0.Root = new ConnectorHostNode(Root);
                ar0.Orientation = ConnectorOrientation.Horizontal;
                ar0.IsValid = true;
                ar0._shapes = this._shapes;

                ConnectorHostArea ar1 = new ConnectorHostArea();
                ar1.FaceDirect = ConnectorFaceDirect.Pos;
                ar1.Root = new ConnectorHostNode(Root);
                ar1.Orientation = ConnectorOrientation.Horizontal;
                ar1.IsValid = true;
                ar1._shapes = this._shapes;

                Areas.Add(ar0);
                Areas.Add(ar1);
                for (int i = 0; i < Root.Children.Count; i++)
                {
                    if (Root.Children[i].Left + Root.Children[i].Width / 2.0f <= Root.Left + Root.Width / 2.0f)
                    {
                        // The area receives a copy of the child, with Parent reset to that area's
                        // root.
                        ConnectorHostNode pc = Root.Children[i].Copy();
                        ar0.Root.Children.Add(pc);
                        pc.Parent = ar0.Root;
                    }
                    else
                    {
                        ConnectorHostNode pc = Root.Children[i].Copy();
                        ar1.Root.Children.Add(pc);
                        pc.Parent = ar1.Root;
                    }
                }
            }
            else
            {
                // Vertical trees split the same way on centre y: a child at or above the root's
                // centre goes to ar0, and one below goes to ar1.
                ConnectorHostArea ar0 = new ConnectorHostArea();
                ar0.FaceDirect = ConnectorFaceDirect.Nav;
                ar0.Root = new ConnectorHostNode(Root);
                ar0.Orientation = ConnectorOrientation.Vertical;
                ar0.IsValid = true;
                ar0._shapes = _shapes;

                ConnectorHostArea ar1 = new ConnectorHostArea();
                ar1.FaceDirect = ConnectorFaceDirect.Pos;
                ar1.Root = new ConnectorHostNode(Root);
                ar1.Orientation = ConnectorOrientation.Vertical;
                ar1.IsValid = true;
                ar1._shapes = _shapes;

                Areas.Add(ar0);
                Areas.Add(ar1);
                for (int i = 0; i < Root.Children.Count; i++)
                {
                    if (Root.Children[i].Top + Root.Children[i].Height / 2.0f <= Root.Top + Root.Height / 2.0f)
                    {
                        ConnectorHostNode pc = Root.Children[i].Copy();
                        ar0.Root.Children.Add(pc);
                        pc.Parent = ar0.Root;
                    }
                    else
                    {
                        //中心在根中心之下。
                        ConnectorHostNode pc = Root.Children[i].Copy();
                        ar1.Root.Children.Add(pc);
                        pc.Parent = ar1.Root;
                    }
                }
            }

            for (int i = 0; i < Areas.Count; i++)
            {
                Areas[i].BuildTree();
            }
        }

        /// <summary>
        /// 检查index所在的图是否能构成树。
        /// </summary>
        protected bool CheckValid(ref TempConnectInfo[,] m2d, int index)
        {
            bool[] mPassedPoint = new bool[m2d.GetLength(0)];
            TempConnectInfo orient = GetTempConnectInfo(ref m2d, index);

            return CheckValidCore(ref mPassedPoint, ref m2d, index, orient);
        }

        /// <summary>
        /// Walks depth-first along the row of each point it reaches. It fails when the start
        /// direction is None, when a point is reached twice (a second parent or a cycle), or when
        /// any connector's orientation differs from the root's first one. Example: a root at
        /// position 3 with connectors to 5 (horizontal) and 7 (vertical) takes horizontal from
        /// column 5, then fails at column 7.
        /// </summary>
        private bool CheckValidCore(ref bool[] mPassedPoint, ref TempConnectInfo[,] mm2d, int point, TempConnectInfo dir)
        {
            if (dir == TempConnectInfo.None) return false;

            mPassedPoint[point] = true;

            for (int i = 0; i < mm2d.GetLength(0); i++)
            {
                //要往下看，所以必须按点号来找。
                if (i == point) continue;
                TempConnectInfo o = mm2d[point, i];
                if (o == TempConnectInfo.None) continue;
                else
                {
                    if (mPassedPoint[i]) return false;
                    mPassedPoint[i] = true;
                    if (!(o == dir)) return false;

                    bool b = CheckValidCore(ref mPassedPoint, ref mm2d, i, dir);
                    if (!b) return false;
                }
            }
            return true;
        }

        protected TempConnectInfo GetTempConnectInfo(ref TempConnectInfo[,] m2d, int index)
        {
            // Scans the row in column order and returns the first orientation found, so the child
            // at the lowest shape position decides the tree's direction.
            for (int i = 0; i < m2d.GetLength(0); i++)
            {
                if (i == index) continue;
                TempConnectInfo t = m2d[index, i];
                if (t != TempConnectInfo.None)
                    return t;
            }

            return TempConnectInfo.None;
        }

        /// <summary>
        /// 对树的父子节点调整位置，结果写入到同一个节点中。
        /// </summary>
        /// <param name="innerMargin"></param>
        /// <param name="layerMargin"></param>
        /// <param name="alignment"></param>
        public void Adjust(float innerMargin, float layerMargin, AdjustAlignment alignment)
        {
            //从第0层开始，adjust。
            AdjustCore(Root, Orientation, alignment, innerMargin, layerMargin);
        }

        /// <summary>
        /// Every area is adjusted from its own root with the tree's orientation, so while Areas is
        /// empty nothing moves.
        /// </summary>
        protected virtual void AdjustCore(ConnectorHostNode node, ConnectorOrientation orientation, AdjustAlignment alignment, float innerMargin, float layerMargin)
        {
            //分区。
            foreach (ConnectorHostArea ar in this.Areas)
            {
                ar.AdjustCore(ar.Root, orientation, alignment, innerMargin, layerMargin);
            }
        }

        /// <summary>
        /// 调整形状本身。
        /// </summary>
        public virtual void AdjustShape()
        {
            //按区调整。
            foreach (ConnectorHostArea ar in this.Areas)
            {
                ar.AdjustShape();
            }
        }

        /// <summary>
        /// Areas are searched in order and the first match is returned, or null; no ID is found
        /// before DepartArea has run.
        /// </summary>
        public virtual ConnectorHostNode GetNodeById(int id)
        {
            foreach (var ar in this.Areas)
            {
                var node = ar.GetNodeById(id);
                if (node != null) return node;
            }
            return null;
        }

        /// <summary>
        /// 选中节点.
        /// </summary>
        /// <param name="ids"></param>
        public virtual void SelectShapes(IEnumerable<int> ids)
        {
            foreach (var ar in this.Areas)
            {
                ar.SelectShapes(ids);
            }
        }

        /// <summary>
        /// IDs can repeat in the result when selected nodes overlap, such as a parent and its
        /// child.
        /// </summary>
        internal virtual int[] GetDescendantIdsToDelete(IEnumerable<int> ids)
        {
            //按区来。
            List<int> result = new List<int>();

            foreach (int id in ids)
            {
                // The root is handled on Root itself, which holds every child, whereas each area
                // holds only one side's children.
                if (Root != null && Root.ID == id)
                    result.AddRange(Root.GetTobeDeleteDesendants());
                else
                {
                    ConnectorHostNode node = GetNodeById(id);
                    if (node != null) result.AddRange(node.GetTobeDeleteDesendants());
                }
            }

            return result.ToArray();
        }

        public void DeleteShapes(IEnumerable<int> ids)
        {
            int[] del = GetDescendantIdsToDelete(ids);
            // The values are used as positions in _shapes; deleting from the highest down keeps
            // the positions still waiting to be deleted pointing at the same shapes.
            del = del.Distinct().OrderByDescending(i => i).ToArray();
            for (int i = 0; i < del.Length; i++)
            {
                _shapes[del[i]].Delete();
            }
        }

        private void MoveFontShapes(ConnectorHostNode node)
        {

            if (node == null) return;
            if (node.Parent == null) return;

            // A first-layer node hangs under the root, so the list written to the root shape is
            // rebuilt from the children of both areas.
            if (node.Layer == 1)
            {
                //第一层.
                List<int> newids = new List<int>();
                foreach (var p in Areas)
                {
                    newids.AddRange(p.Root.Children.Select(n => n.ID));
                }
                ConnectorHelper.AddHostedShapeIds(_shapes[node.Parent.Index], newids.ToArray());
            }
            else
            {
                // Deeper in the tree, the list starts with the parent's own ID negated, followed
                // by the parent's current children.
                List<int> newids = new List<int>();
                newids.Add(-node.Parent.ID);
                newids.AddRange(node.Parent.Children.Select(n => n.ID));
                ConnectorHelper.AddHostedShapeIds(_shapes[node.Parent.Index], newids.ToArray());
            }
        }

        /// <summary>
        /// 调整直径连接线样式，并调换父子节点位置。
        /// </summary>
        /// <param name="id">子级节点ID</param>
        public void MoveFont(int id)
        {
            // The root and any ID not found in an area are ignored.
            if (Root != null && id == Root.ID) return;

            ConnectorHostNode node = GetNodeById(id);
            if (node == null) return;
            if (node.Parent == null) return;

            node.MoveFont();

            //父节点的信息发生了改变，更新形状的指向信息……
            MoveFontShapes(node);
        }

        /// <summary>
        /// 调换父子节点
        /// </summary>
        /// <param name="id"></param>
        public void MoveBack(int id)
        {
            if (Root != null && id == Root.ID) return;

            ConnectorHostNode node = GetNodeById(id);
            if (node == null) return;
            if (node.Parent == null) return;

            node.MoveBack();

            MoveFontShapes(node);

        }

        /// <summary>
        /// 将一个子级节点移动到另一个关联上
        /// </summary>
        /// <param name="id">子级节点ID</param>
        public void MoveOp(int id)
        {
            if (Root != null && id == Root.ID) return;

            //寻找子级节点
            ConnectorHostNode node = GetNodeById(id);
            if (node == null) return;
            if (node.Parent == null) return;

            // Layer 1 means a direct child of an area root; deeper nodes, and trees without
            // exactly two areas, are left alone.
            if (node.Layer != 1) return; //只考虑父节点是根节点的情况,其他情况易乱
            if (Areas.Count != 2) return; //只考虑二区图

            int idx = GetAreaIndex(id);//找到子级节点在哪一个关联上
            if (idx < 0) return;
            // 1 - idx picks the other side: 0 gives 1 and 1 gives 0.
            int op = 1 - idx;

            // Only the model changes here; the shape itself is not moved, and MoveFontShapes then
            // rewrites the root's hosted-ID list.
            Areas[idx].Root.Children.Remove(node);
            Areas[op].Root.Children.Add(node);
            node.Parent = Areas[op].Root;

            MoveFontShapes(node);
        }

        /// <summary>
        /// Returns the index of the first area holding the ID, or -1 when none does.
        /// </summary>
        private int GetAreaIndex(int c)
        {
            for (int i = 0; i < Areas.Count; i++)
            {
                var p = Areas[i].GetNodeById(c);
                if (p != null) return i;
            }
            return -1;
        }

    }


}
