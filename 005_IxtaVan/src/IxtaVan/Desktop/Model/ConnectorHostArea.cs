/*
 * Lays out a tree of ConnectorHostNode objects and then pushes the result onto PowerPoint shapes.
 * AdjustCore makes two passes over a subtree. AdjustLayer gives each depth level a band along the
 * layer axis and places every node inside its band; the bands grow toward larger coordinates, or
 * toward smaller ones for ConnectorFaceDirect.Nav. AdjustStart then spreads each node's children
 * across the other axis, centred on the parent. Both passes only write the nodes' Left and Top,
 * and AdjustShape later copies those onto the shapes in _shapes and reroutes each node's incoming
 * connector. SelectShapes and GetNodeById find nodes by ID in Nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConnectorTools;

namespace IxtaVan.Desktop.Model
{
    /// <summary>
    /// 节点活动空间
    /// 基于不停的增加节点，节点在活动区域内进行分配
    /// </summary>
    public class ConnectorHostArea : ConnectorTree
    {
        /// <summary>
        /// 排列方向
        /// </summary>
        public ConnectorFaceDirect FaceDirect;
        /// <summary>
        /// 调整节点布置
        /// </summary>
        /// <param name="interLayerMargin">层间距</param>
        /// <param name="innerLayerMargin">同层节点间距</param>
        public virtual void Adjust(float interLayerMargin,float innerLayerMargin) {
        }
        /// <summary>
        /// The layer pass writes only the layer-axis coordinate and the cross pass writes only the
        /// other one. Neither reads what the other writes, and together they fix both coordinates
        /// of every descendant.
        /// </summary>
        protected override void AdjustCore(ConnectorHostNode node, ConnectorOrientation orientation, AdjustAlignment alignment, float innerMargin, float layerMargin)
        {
            //获取层级数，层级数与子子节点最多层数相关
            //计算每个层的高度
            AdjustLayer(node, orientation, this.FaceDirect, alignment, innerMargin, layerMargin);
            //计算每个层的起始点
            AdjustStart(node, orientation, this.FaceDirect, alignment, innerMargin, layerMargin);
        }
        /// <summary>
        /// 计算每个层的位置
        /// </summary>
        /// <param name="node"></param>
        /// <param name="orientation"></param>
        /// <param name="alignment"></param>
        /// <param name="innerMargin"></param>
        /// <param name="layerMargin"></param>
        private void AdjustLayer(ConnectorHostNode node, ConnectorOrientation orientation, ConnectorFaceDirect direction,AdjustAlignment alignment, float innerMargin, float layerMargin)
        {
            // Bands are indexed by node.Layer, so Layer must count levels from this node starting
            // at 0, and the band count is the subtree depth. Band 0 is this node's own extent,
            // which leaves the node itself where it is under every alignment.
            int layerCount = node.GetDepth();
            DataRange[] range = new DataRange[layerCount];
            if (orientation == ConnectorOrientation.Horizontal)
            {
                range[0].Form = node.Left;
                range[0].To = node.Left + node.Width;
            }
            else
            {
                range[0].Form = node.Top;
                range[0].To = node.Top + node.Height;
            }
            // Each band sits layerMargin beyond the previous one and is as thick as the widest
            // (Horizontal) or tallest node on that level. Example: root Left 100, Width 40, margin
            // 20 and level-1 thickness 60 give band 160..220, or 20..80 for Nav.
            for (int i = 1; i < layerCount; i++)
            {
                float layerThickness = node.GetThickness(i, orientation);

                if (direction == ConnectorFaceDirect.Nav)
                {
                    range[i].To = range[i - 1].Form - layerMargin;
                    range[i].Form = range[i - 1].Form - layerThickness - layerMargin;
                }
                else
                {
                    range[i].Form = range[i - 1].To + layerMargin;
                    range[i].To = range[i - 1].To + layerMargin + layerThickness;
                }
            }

            AdjustLayerNode(node, ref range, orientation, direction, alignment);
        }
        /// <summary>
        /// 调整节点相对于层级的位置
        /// </summary>
        /// <param name="node"></param>
        /// <param name="dataRanges"></param>
        /// <param name="orientation"></param>
        /// <param name="alignment"></param>
        private void AdjustLayerNode(ConnectorHostNode node,ref DataRange[] dataRanges, ConnectorOrientation orientation, ConnectorFaceDirect direction, AdjustAlignment alignment)
        {
            // For Nav the bands run backwards, so Start and End swap edges; Start always means the
            // band edge facing the previous level. Example: band 160..220 and width 40 give Left
            // 160 for Start, 180 for End and 170 for centre.
            if (direction == ConnectorFaceDirect.Pos)
            {
                if (orientation == ConnectorOrientation.Horizontal)
                {
                    if (alignment == AdjustAlignment.Start)
                        node.Left = dataRanges[node.Layer].Form;
                    else if (alignment == AdjustAlignment.End)
                        node.Left = dataRanges[node.Layer].To - node.Width;
                    else
                        node.Left = (dataRanges[node.Layer].Form + dataRanges[node.Layer].To) / 2 - node.Width / 2;
                }
                else
                {
                    if (alignment == AdjustAlignment.Start)
                        node.Top = dataRanges[node.Layer].Form;
                    else if (alignment == AdjustAlignment.End)
                        node.Top = dataRanges[node.Layer].To - node.Height;
                    else
                        node.Top = (dataRanges[node.Layer].Form + dataRanges[node.Layer].To) / 2 - node.Height / 2;
                }
            }
            else
            {
                if (orientation == ConnectorOrientation.Horizontal)
                {
                    if (alignment == AdjustAlignment.End)
                        node.Left = dataRanges[node.Layer].Form;
                    else if (alignment == AdjustAlignment.Start)
                        node.Left = dataRanges[node.Layer].To - node.Width;
                    else
                        node.Left = (dataRanges[node.Layer].Form + dataRanges[node.Layer].To) / 2 - node.Width / 2;
                }
                else
                {
                    if (alignment == AdjustAlignment.End)
                        node.Top = dataRanges[node.Layer].Form;
                    else if (alignment == AdjustAlignment.Start)
                        node.Top = dataRanges[node.Layer].To - node.Height;
                    else
                        node.Top = (dataRanges[node.Layer].Form + dataRanges[node.Layer].To) / 2 - node.Height / 2;
                }
            }

            // Every node in the subtree is placed this way; a node's band depends only on its
            // Layer, not on where its parent ended up.
            for (int i = 0; i < node.Children.Count; i++)
            {
                var child = node.Children[i];
                AdjustLayerNode(child, ref dataRanges, orientation, direction, alignment);
            }
        }
        /// <summary>
        /// 从上到下的调整相对位置
        /// </summary>
        /// <param name="node"></param>
        /// <param name="orientation"></param>
        /// <param name="direction"></param>
        /// <param name="alignment"></param>
        /// <param name="innerMargin"></param>
        /// <param name="layerMargin"></param>
        private void AdjustStart(ConnectorHostNode node,ConnectorOrientation orientation,ConnectorFaceDirect direction,AdjustAlignment alignment, float innerMargin, float layerMargin)
        {
            // The children share a strip as long as the sum of their subtree spans plus the
            // margins between them (GetSpace without the parent's own size), centred on this
            // node's midpoint on the cross axis.
            float childrenSpace = node.GetSpace(orientation, innerMargin, false);
            //中心对齐
            float childStart = 0;

            if (orientation == ConnectorOrientation.Horizontal)
                childStart = node.Top + node.Height / 2 - childrenSpace / 2;
            else if (orientation == ConnectorOrientation.Vertical)
                childStart = node.Left + node.Width / 2 - childrenSpace / 2;

            // childStep is the length already used by earlier siblings, and each child is centred
            // in a slot as long as its own subtree span. Example: parent Top 100, Height 40, leaf
            // children of height 30 and 50, margin 10: the strip of 90 starts at 75, so the
            // children get Top 75 and 115.
            float childStep = 0;
            for (int i = 0; i < node.Children.Count; i++)
            {
                var child = node.Children[i];
                //当前节点加在一起的厚度。
                if (orientation == ConnectorOrientation.Horizontal)
                {
                    float space = child.GetSpace(orientation, innerMargin, true);
                    child.Top = childStart + childStep + space / 2 - child.Height / 2;
                    childStep += innerMargin + space;
                }
                else 
                {
                    float space = child.GetSpace(orientation, innerMargin, true);
                    child.Left = childStart + childStep + space / 2 - child.Width / 2;
                    childStep += innerMargin+space;

                }
                // Recursion comes after the child's coordinate is set, because the grandchildren
                // are centred on that new position; reversing the order would centre them on the
                // old one.
                AdjustStart(child, orientation, direction, alignment, innerMargin, layerMargin);
            }
        }
        #region
        public override void AdjustShape()
        {
            // Nodes without a parent are skipped: there is no parent shape to route from, and the
            // layout passes leave their starting node where it is.
            foreach (var item in this.Nodes)
            {
                if (item.Parent == null) continue;
                Microsoft.Office.Interop.PowerPoint.Shape s1 = this._shapes[item.Index];
                //如果移动了，相应的椎形位置也有变化
                s1.Left = item.Left;
                s1.Top = item.Top;
                // The parent shape, this node's shape and the connector at FormConnectorIndex are
                // passed on after the move, so every node with a parent needs a real connector
                // index here, not the default -1.
                ConnectorHelper.RouteConnector(
                    this._shapes[item.Parent.Index],
                    this._shapes[item.Index],
                    this._shapes[item.FormConnectorIndex]
                    );
                s1 = null;
            }
        }
        public override void SelectShapes(IEnumerable<int> ids)
        {
            // Unknown IDs are skipped. Each node that is found adds itself, its descendants and
            // their connectors to the current selection rather than replacing it.
            foreach (var nid in ids) {
                var node = GetNodeById(nid);
                if (node != null)
                {
                    node.Select(this._shapes);
                }
            }
        }
        /// <summary>
        /// Returns the first node with that ID, or null when none matches.
        /// </summary>
        public override ConnectorHostNode GetNodeById(int id)
        {
            return this.Nodes.FirstOrDefault(n => n.ID == id);
        }
        #endregion
    }
}
