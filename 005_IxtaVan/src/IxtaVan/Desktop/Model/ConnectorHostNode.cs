/*
 * Represents one shape in a connector tree, together with its size and its place in the tree.
 * Nodes link through Parent and Children, and most methods walk the subtree recursively. GetDepth,
 * GetThickness and GetSpace measure the subtree for layout, while Copy, Select and
 * GetTobeDeleteDesendants duplicate it, select its shapes or list the shape indices to delete.
 * Index and FormConnectorIndex point into a PowerPoint Shapes collection, and Layer must grow by
 * one per level for the measurements to agree. Layout follows the order of Children, which
 * MoveFont, MoveBack and Resort change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Desktop.Model
{
    /// <summary>
    /// 定义连接线节点
    /// </summary>
    public class ConnectorHostNode
    {
        /// <summary>
        /// 为了识别位置
        /// </summary>
        public int ID;
        /// <summary>
        /// 这是椭圆的节点的ShapeIndex值，和位置是对应的
        /// </summary>
        public int Index;
        /// <summary>
        /// 记录在层的位置
        /// </summary>
        public int Layer;
        /// <summary>
        /// 节点的坐标位置
        /// </summary>
        public float Left;
        /// <summary>
        /// 节点的坐标位置
        /// </summary>
        public float Top;
        /// <summary>
        /// 椭圆节点的大小
        /// </summary>
        public float Height;
        /// <summary>
        /// 椭圆节点的大小
        /// </summary>
        public float Width;
        /// <summary>
        /// 连向本节点的连接线的ShapeIndex值，默认值是-1
        /// 这个值的设置基本都是通过创建连接线，所以默认值-1的时候其实是无效的
        /// </summary>
        public int FormConnectorIndex = -1;
        /// <summary>
        /// 它有多少最大空间
        /// </summary>
        public float MaxSpace;
        /// <summary>
        /// 孩子节点的空间，如果没有孩子则==MaxSpace
        /// </summary>
        public float ChildrenSpace;
        /// <summary>
        /// 在真正构建相对位置的时候的偏移量
        /// 哪怕是在节点得空间中它有了自己的位置坐标
        /// 但是它却有一个偏移量Offset在真正定位的时候
        /// </summary>
        public float Offset;
        /// <summary>
        /// 是否已经销毁，当删除的时候有用
        /// </summary>
        public bool IsDestoryed = false;
        /// <summary>
        /// 子节点排序信息
        /// 以逗号分隔的子节点id
        /// </summary>
        public string VertexInfo;

        /// <summary>
        /// 它父节点是什么
        /// </summary>
        public ConnectorHostNode Parent;
        /// <summary>
        /// 孩子节点
        /// </summary>
        public List<ConnectorHostNode> Children;




        public ConnectorHostNode()
        {
            this.Children = new List<ConnectorHostNode>();
        }
        /// <summary>
        /// Copies the shape data and the ID, but starts with no parent and an empty Children list.
        /// Layer, MaxSpace, ChildrenSpace, Offset and IsDestoryed keep their defaults.
        /// </summary>
        public ConnectorHostNode(ConnectorHostNode node)
        {
            this.Children = new List<ConnectorHostNode>();
            this.ID = node.ID;
            this.Index = node.Index;
            this.Left = node.Left;
            this.Top = node.Top;
            this.Height = node.Height;
            this.Width = node.Width;
            this.FormConnectorIndex = node.FormConnectorIndex;
            this.VertexInfo = node.VertexInfo;
        }

        /// <summary>
        /// Swaps the node with its previous sibling; a root or a first child stays where it is.
        /// </summary>
        public void MoveFont() {
            if (this.Parent == null)
                return;
            int sIndex = this.Parent.Children.IndexOf(this);
            if (sIndex <= 0) return;
            this.Parent.Children.Remove(this);
            this.Parent.Children.Insert(sIndex - 1, this);
        }
        public void MoveBack()
        {
            if (this.Parent == null)
                return;
            // Swaps the node with its next sibling; a root, a last child, or a node not found
            // among its parent's children is left alone.
            int cIndex = this.Parent.Children.IndexOf(this);
            if (cIndex >= this.Parent.Children.Count-1)
                return;
            if (cIndex < 0) return;
            this.Parent.Children.Remove(this);
            this.Parent.Children.Insert(cIndex + 1, this);
        }
        /// <summary>
        /// 递归操作
        /// </summary>
        /// <param name="indexs"></param>
        private void GetDesendant(ref List<int> indexs)
        {
            // Pre-order walk: each descendant adds its shape index and then its connector index
            // before its own children are visited.
            if (indexs == null) return;
            foreach (var item in this.Children)
            {
                indexs.Add(item.Index);
                indexs.Add(item.FormConnectorIndex);
                item.GetDesendant(ref indexs);
            }
        }
        /// <summary>
        /// 不止是自己的值，还有自己子节点的值
        /// </summary>
        /// <returns></returns>
        public int[] GetTobeDeleteDesendants() {
            List<int> indexs = new List<int>();
            // The node's own connector is added only when its index is positive, since the default
            // -1 means none was set. The node's own shape follows, then the whole subtree.
            // Example: connector 5, shape 4 and one child with shape 7 and connector 8 give [5, 4,
            // 7, 8].
            if (this.FormConnectorIndex > 0)
                indexs.Add(this.FormConnectorIndex);
            indexs.Add(this.Index);
            GetDesendant(ref indexs);
            return indexs.ToArray();
        }
        /// <summary>
        /// 将当前节点选中
        /// </summary>
        /// <param name="shapes"></param>
        public void Select(Microsoft.Office.Interop.PowerPoint.Shapes shapes)
        {
            // The starting node's incoming connector is left out, while descendants' connectors
            // with a positive index are selected. msoFalse adds each shape to the current
            // selection instead of replacing it.
            Select(shapes, true);
            shapes = null;
        }
        private void Select(Microsoft.Office.Interop.PowerPoint.Shapes shapes, bool isRoot)
        {
            if (!isRoot && this.FormConnectorIndex > 0)
            {
                //仅看链接线
                shapes[this.FormConnectorIndex].Select(Microsoft.Office.Core.MsoTriState.msoFalse);
            }
            //当前对象
            shapes[this.Index].Select(Microsoft.Office.Core.MsoTriState.msoFalse);
            //孩子
            for (int i = 0; i < this.Children.Count; i++)
            {
                var child = this.Children[i];
                child.Select(shapes, false);
            }
            //释放冗余依赖
            shapes = null;
        }
        public void Resort()
        {
            // VertexInfo lists child IDs separated by commas, and a non-numeric entry makes
            // int.Parse throw. Children whose ID is missing from the list are dropped, unknown IDs
            // are ignored, and a repeated ID adds that child twice. Example: children 3, 5, 9 with
            // 9,3 become 9, 3.
            if (string.IsNullOrWhiteSpace(VertexInfo)) return;
            var ids = VertexInfo.Split(',').Select(v => int.Parse(v)).ToArray();
            List<ConnectorHostNode> childrens = new List<ConnectorHostNode>();
            for (int i = 0; i < ids.Length; i++)
            {
                int tID = ids[i];
                var child = this.Children.FirstOrDefault(n => n.ID == tID);
                if (child != null) childrens.Add(child);
            }
            // Children is replaced by a new list, so code holding the old list does not see the
            // new order.
            this.Children = childrens;
        }
        /// <summary>
        /// 返回根节点
        /// </summary>
        /// <returns></returns>
        public ConnectorHostNode GetRoot()
        {
            // Walks up Parent links to the node that has no parent; a node without a parent is its
            // own root.
            if (this.Parent != null)
            {
                if (this.Parent.Parent == null)
                    return this.Parent;
                else
                    return this.Parent.GetRoot();
            }
            else
                return this;
        }
        /// <summary>
        /// 计算得到当前节点的级别数
        /// </summary>
        /// <returns></returns>
        public int GetDepth()
        {
            // Counts levels including this node: a leaf gives 1, and a node whose child has a
            // child gives 3.
            if (this.Children.Count == 0)
                return 1;
            else
            {
                int maxDepth = 0;//最大深度
                for (int i = 0; i < this.Children.Count; i++)
                {
                    var child = this.Children[i];
                    int childDepth = child.GetDepth();
                    maxDepth = Math.Max(childDepth, maxDepth);
                }
                return maxDepth + 1;
            }
        }
        /// <summary>
        /// 计算当前节点，在层之间的最大宽度
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="orientation"></param>
        /// <returns></returns>
        public float GetThickness(int layer, ConnectorOrientation orientation)
        {
            // Returns the largest size along the layer axis (Width for Horizontal, Height for
            // Vertical) among subtree nodes whose Layer equals layer. Branches already past that
            // layer stop and give 0, as does a level with no nodes.
            if (this.Layer > layer)//抛弃
            {
                return 0;
            }
            else if (this.Layer == layer)//更新
            {
                if (orientation == ConnectorOrientation.Horizontal)
                    return this.Width;
                else
                    return this.Height;
            }
            else//找下面的
            {
                float maxValue = 0;
                for (int i = 0; i < this.Children.Count; i++)
                {
                    var child = this.Children[i];
                    float childdepth = child.GetThickness(layer, orientation);
                    maxValue = Math.Max(maxValue, childdepth);
                }
                return maxValue;
            }
        }
        /// <summary>
        /// 获取当前节点可用的空间
        /// </summary>
        /// <param name="orientation"></param>
        /// <param name="margin"></param>
        /// <returns></returns>
        public float GetSpace(ConnectorOrientation orientation,float margin, bool containSelf = true)
        {
            //空间计算公式：孩子节点 +  margin累加的和。
            if (this.Children.Count == 0)
            {
                // A leaf's span is its size across the layers, Height for Horizontal, whatever
                // containSelf says.
                if (orientation == ConnectorOrientation.Horizontal)
                    return this.Height;
                else
                    return this.Width;
            }
            else
            {
                // Margins go only between siblings. Example: two leaf children of height 30 and 50
                // with margin 10 give 90; with containSelf, a parent of height 120 reports 120
                // instead.
                float unitSpace = (this.Children.Count - 1) * margin;
                for (int i = 0; i < this.Children.Count; i++)
                {
                    var child = this.Children[i];
                    float childSpace = child.GetSpace(orientation, margin,true);
                    unitSpace += childSpace;
                }
                if (!containSelf)
                    return unitSpace;
                else
                {
                    if (orientation == ConnectorOrientation.Horizontal)
                    {
                        unitSpace = Math.Max(this.Height, unitSpace);
                    }

                    else
                    {
                        unitSpace = Math.Max(this.Width, unitSpace);
                    }
                    return unitSpace;
                }
            }
        }




        public ConnectorHostNode Copy()
        {
            // Deep copy: every copied child gets its copied parent as Parent, while the top copy
            // keeps Parent null and so becomes a detached root.
            ConnectorHostNode copy = new ConnectorHostNode(this);

            for (int i = 0; i < this.Children.Count; i++)
            {
                ConnectorHostNode node = this.Children[i].Copy();
                node.Parent = copy;
                copy.Children.Add(node);
            }
            return copy;
        }

        [Obsolete("忘了之前写过所以就不用写了。", true)]
        private void Helper(ref List<ConnectorHostNode> list)
        {
            if (list == null) return;
            foreach (var item in this.Children)
            {
                list.Add(item);
                item.Helper(ref list);
            }
        }
        /// <summary>
        /// Obsolete with error set to true, so any call to Helper or GetDesendants fails to
        /// compile.
        /// </summary>
        [Obsolete("忘了之前写过所以就不用写了。", true)]
        public List<ConnectorHostNode> GetDesendants() {
            List<ConnectorHostNode> list = new List<ConnectorHostNode>();
            Helper(ref list);
            return list;
        }
    }
}
