/*
 * Holds one slide's animation list as a two-level tree of top-level effects and groups, where a
 * group holds only effects, and answers lookups over it by UID. Most readers walk Nodes in order
 * and go one level into each group's Children, so positions, indexes and flattened lists all
 * follow the order: group first, then its children. Selections arrive as UID lists and are
 * resolved through GetNode. GetNodesGroupChildNotTogetherByUID decides whether a selected child
 * stands alone or stands for its group. Mutating methods edit Nodes or group children in place,
 * and Index stays as it was until UpdateIndex runs, which only GatherByShape does itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TorriTro.TimeAxis
{
    [XmlRoot("xseqc")]
    public class XSequence
    {
        /// <summary>
        /// The two attributes make XmlSerializer write effects and groups as a flat run of xeff and
        /// xgrp elements, and pick the concrete type back from the element name when reading.
        /// </summary>
        [XmlElement(typeof(XEffect), ElementName = "xeff")]
        [XmlElement(typeof(XGroup), ElementName = "xgrp")]
        public List<XNode> Nodes = new List<XNode>();
        /// <summary>
        /// Starts at -1 until set; no method in this class reads it.
        /// </summary>
        [XmlElement(typeof(int), ElementName = "sldid")]
        public int SlideID = -1;
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before it
        /// fills the fields.
        /// </summary>
        public XSequence() { }
        /// <summary>
        /// Rebuilds each top-level node through its own copy constructor, so adding to or removing
        /// from the copy's Nodes list does not touch the source list. Nodes of any other XNode
        /// subtype are dropped.
        /// </summary>
        public XSequence(XSequence sequence)
        {
            foreach (var node in sequence.Nodes)
            {
                if (node is XEffect)
                {
                    var effect = node as XEffect;
                    Nodes.Add(new XEffect(effect));
                }
                else if (node is XGroup)
                {
                    var group = node as XGroup;
                    Nodes.Add(new XGroup(group));
                }
            }
        }

        /// <summary>
        /// Counts the rows the timeline shows: one for each top-level node, plus the children of
        /// each expanded group. Example: [effect, expanded group of 3, collapsed group of 2] gives
        /// 1 + (1+3) + 1 = 6, the same length GetDesendantsWithExtend returns.
        /// </summary>
        public int GetSequenceVisualCount()
        {
            int count = 0;
            for (int idx = Nodes.Count, i = 0; i < idx; i++)
            {
                count++;
                var node = Nodes[i];
                if (node is XGroup)
                {
                    var group = (XGroup)node;
                    if (group.IsExtend)
                    {
                        count += group.Children.Count;
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// Returns 1 for an empty list; otherwise the largest value any top-level node reports.
        /// MakeAutoGroup numbers its new groups upward from this value.
        /// </summary>
        public int GetMaxUID()
        {
            if (Nodes == null) return 1;
            if (Nodes.Count == 0) return 1;
            return Nodes.Select(n => n.GetMaxUID()).Max();
        }
        /// <summary>
        /// Checks each top-level node, then one level into that node if it is a group, and returns
        /// the first UID match. Negative UIDs return null at once, which is how GetNodes drops the
        /// negated group UIDs left in a selection.
        /// </summary>
        public XNode GetNode(int uid)
        {
            if (uid < 0) return null;
            if (Nodes == null) return null;
            foreach (var n in Nodes)
            {
                if (n.UID == uid)
                    return n;
                if (n is XGroup)
                {
                    foreach (var effect in (n as XGroup).Children)
                    {
                        if (effect.UID == uid)
                        {
                            return effect;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Resolves UIDs in the order given and silently drops any that match nothing; a repeated
        /// UID yields the same node twice. Returns null only for a null range.
        /// </summary>
        public XNode[] GetNodes(IEnumerable<int> effectRange)
        {
            if (effectRange == null)
                return null;
            List<XNode> result = new List<XNode>();
            foreach (var uid in effectRange)
            {
                XNode n = GetNode(uid);
                if (n != null)
                {
                    result.Add(n);
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Uses the same resolution as GetNodesGroupChildNotTogether, then flattens it to effects:
        /// a group that stands for a selection contributes all its children, in child order.
        /// </summary>
        public XEffect[] GetEffectsGroupChildNotTogetherClassic(IEnumerable<int> effectRange)
        {
            List<XEffect> result = new List<XEffect>();
            var nodes = GetNodesGroupChildNotTogether(effectRange);
            foreach (var n in nodes)
            {
                if (n is XEffect)
                {
                    var effect = n as XEffect;
                    result.Add(effect);
                }
                else if (n is XGroup)
                {
                    var group = n as XGroup;
                    foreach (var effect in group.Children)
                    {
                        result.Add(effect);
                    }
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Removes selected nodes that sit inside a collapsed group. An empty result is reported as
        /// null, where GetNodes would return an empty array.
        /// </summary>
        [Obsolete("存在一些问题")]
        public XNode[] GetNodesVisible(IEnumerable<int> effectRange)
        {
            HashSet<int> hidden = new HashSet<int>();
            foreach (var extendGroup in Nodes.OfType<XGroup>().Where(g => !g.IsExtend).ToArray())
            {
                foreach (var effect in extendGroup.Children)
                {
                    hidden.Add(effect.UID);
                }
            }
            var nodes = GetNodes(effectRange);
            nodes =  nodes?.Where(n => !hidden.Contains(n.UID)).ToArray();
            if (nodes == null) return null;
            if (nodes.Length == 0) return null;
            return nodes;
        }

        /// <summary>
        /// With the default true, returns every effect, including children of collapsed groups;
        /// with false, collapsed groups contribute nothing. Group nodes themselves are never in the
        /// result.
        /// </summary>
        public XEffect[] GetDesendants(bool isShowExtend = true)
        {
            List<XEffect> result = new List<XEffect>();
            foreach (var node in Nodes)
            {
                if (node is XEffect)
                {
                    var effect = node as XEffect;
                    result.Add(effect);
                }
                else if (node is XGroup)
                {
                    var group = node as XGroup;
                    if (isShowExtend || group.IsExtend)
                    {
                        foreach (var effect in group.Children)
                        {
                            result.Add(effect);
                        }
                    }
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Returns every node in display order, each group followed by all its children, whether
        /// the group is expanded or not.
        /// </summary>
        public XNode[] GetDesendantsWithGroup()
        {
            List<XNode> result = new List<XNode>();
            foreach (var node in Nodes)
            {
                if (node is XEffect)
                {
                    var effect = node as XEffect;
                    result.Add(effect);
                }
                else if (node is XGroup)
                {
                    var group = node as XGroup;
                    result.Add(group);
                    foreach (var effect in group.Children)
                    {
                        result.Add(effect);
                    }
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Returns the visible rows: every group is listed, but its children follow only when it is
        /// expanded.
        /// </summary>
        public XNode[] GetDesendantsWithExtend()
        {
            List<XNode> result = new List<XNode>();
            foreach (var node in Nodes)
            {
                if (node is XEffect)
                {
                    var effect = node as XEffect;
                    result.Add(effect);
                }
                else if (node is XGroup)
                {
                    var group = node as XGroup;
                    if (group.IsExtend)
                    {
                        result.Add(group);
                        foreach (var effect in group.Children)
                        {
                            result.Add(effect);
                        }
                    }
                    else
                    {
                        result.Add(group);
                        continue;
                    }
                }
            }
            return result.ToArray();
        }
        public XNode[] GetNodesGroupChildNotTogether(IEnumerable<int> effectRange)
        {
            return GetNodes(GetNodesGroupChildNotTogetherByUID(effectRange));
        }
        /// <summary>
        /// Turns a raw selection into the UIDs that should act. A child whose group UID is also
        /// selected is dropped, since the group covers it. If the selection carries the group's UID
        /// negated and the group is collapsed, the group's UID replaces the child; otherwise the
        /// child stays. Example with collapsed group 10 holding 11 and 12: {11, -10} gives [-10,
        /// 10]; if 10 were expanded it gives [-10, 11]; {10, 11} gives [10]. Top-level UIDs,
        /// negated ones included, come first in input order, then kept children, then substituted
        /// groups once each.
        /// </summary>
        public IEnumerable<int> GetNodesGroupChildNotTogetherByUID(IEnumerable<int> effectRange)
        {
            if (effectRange == null)
                return null;
            // Maps child UID to parent group UID. Dictionary.Add throws on a repeated key, so a
            // child UID may appear in only one group.
            Dictionary<int, int> groupMap = new Dictionary<int, int>();
            HashSet<int> groupExtend = new HashSet<int>();
            foreach (var group in Nodes.OfType<XGroup>())
            {
                if (group.IsExtend)
                {
                    groupExtend.Add(group.UID);
                }
                foreach (var node in group.Children)
                {
                    groupMap.Add(node.UID, group.UID);
                }
            }
            // The range is enumerated once here and once on the next line, so a lazy range must
            // yield the same items on both passes.
            var groupEffectIn = effectRange.Where(uid => groupMap.ContainsKey(uid)).ToArray();
            var singleEffects = new List<int>(effectRange.Where(uid => !groupMap.ContainsKey(uid)));
            List<int> addGroup = new List<int>();
            foreach (var effectInGroup in groupEffectIn)
            {
                int parentGroupID = groupMap[effectInGroup];
                if (!singleEffects.Contains(parentGroupID))
                {
                    //本组本身不包含
                    //已经拆开的组，不触发组事件
                    if (singleEffects.Contains(-parentGroupID))
                    {
                        int absGroupUID = Math.Abs(parentGroupID);
                        if (!groupExtend.Contains(absGroupUID))
                        {
                            addGroup.Add(absGroupUID);
                            continue;
                        }
                    }
                    singleEffects.Add(effectInGroup);
                }
            }
            if (addGroup.Count != 0)
                singleEffects.AddRange(addGroup.Distinct());
            return singleEffects;
        }
        /// <summary>
        /// Matches only top-level nodes; children inside groups are ignored even when their UID is
        /// in the range.
        /// </summary>
        public XNode[] GetNodeNotChild(IEnumerable<int> effectRange)
        {
            if (effectRange == null) return null;
            return Nodes.Where(n => effectRange.Contains(n.UID)).ToArray();
        }
        /// <summary>
        /// Returns children picked on their own: those in the range whose group UID is not also in
        /// the range. A null range gives an empty array.
        /// </summary>
        public XEffect[] GetEffectOnlyChild(IEnumerable<int> effectRange)
        {
            List<XEffect> result = new List<XEffect>();
            if (effectRange == null) return result.ToArray();
            foreach (var node in Nodes)
            {
                if (node is XGroup && !effectRange.Contains(node.UID))
                {
                    foreach (var effect in (node as XGroup).Children)
                    {
                        if (effectRange.Contains(effect.UID))
                        {
                            result.Add(effect);
                        }
                    }
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Returns every selected child, whether or not its group is selected. The XEffect[] is
        /// returned through array covariance, so storing a non-effect node into the returned array
        /// throws ArrayTypeMismatchException.
        /// </summary>
        public XNode[] GetEffectChild(IEnumerable<int> effectRange)
        {
            List<XEffect> result = new List<XEffect>();
            if (effectRange == null) return result.ToArray();
            foreach (var node in Nodes)
            {
                if (node is XGroup)
                {
                    foreach (var effect in (node as XGroup).Children)
                    {
                        if (effectRange.Contains(effect.UID))
                        {
                            result.Add(effect);
                        }
                    }
                }
            }
            return result.ToArray();
        }



        /// <summary>
        /// Gives the 1-based position in the full flattened order, counting each group and all its
        /// children whether expanded or not, and -1 when the node is absent. Matching is by UID.
        /// Example: [E1, G(C1, C2), E2] gives E1=1, G=2, C1=3, C2=4, E2=5, the same numbers
        /// UpdateIndex assigns.
        /// </summary>
        public int GetNodeIndex(XNode node)
        {
            if (Nodes == null) return -1;
            int index = 1;
            foreach (var n in Nodes)
            {
                if (n.UID == node.UID)
                {
                    return index;
                }
                index++;
                if (n is XGroup)
                {
                    foreach (var effect in (n as XGroup).Children)
                    {
                        if (effect.UID == node.UID)
                        {
                            return index;
                        }
                        index++;
                    }
                }
            }
            return -1;
        }
        public void RemoveNode(XNode xnode)
        {
            RemoveNodeCore(xnode);
        }
        /// <summary>
        /// Removes the first node with the UID, whether top-level or a child. Each path returns
        /// right after changing a list, so the counts cached in the loop headers are never used
        /// after a change.
        /// </summary>
        private void RemoveNodeCore(XNode xnode)
        {
            if (Nodes == null) return;
            for (int idx = Nodes.Count, i = 0; i < idx; i++)
            {
                var node = Nodes[i];
                if (node.UID == xnode.UID)
                {
                    Nodes.Remove(node);
                    return;
                }
                if (node is XGroup)
                {
                    var group = node as XGroup;
                    for (int idx2 = group.Children.Count, j = 0; j < idx2; j++)
                    {
                        var effect = group.Children[j];
                        if (effect.UID == xnode.UID)
                        {
                            group.Children.Remove(effect);
                            // idx2 is the child count before removal, so this runs when the group
                            // has one child left or none. Example: a group of two that loses one
                            // is replaced in its slot by the survivor. A group of one keeps its
                            // slot with no children, because FirstOrDefault returns null.
                            if (idx2 <= 2)
                            {
                                var LastNode = group.Children.FirstOrDefault();
                                if (LastNode != null)
                                {
                                    Nodes[i] = LastNode;
                                }
                            }
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Chooses by runtime type; a group is handled by renumbering for each of its children.
        /// </summary>
        private void RemoveAndUpdateOriginIndexCore(XNode node)
        {
            if(node is XEffect)
            {
                RemoveAndUpdateOriginIndex(node as XEffect);
            }
            else if(node is XGroup)
            {
                RemoveAndUpdateOriginIndex(node as XGroup);
            }
        }
        /// <summary>
        /// Closes the gap an effect leaves in OriginIndex: every effect with a larger value moves
        /// down by one, and no list is edited. Example: for OriginIndex 3 among 1..5, the effects
        /// at 4 and 5 become 3 and 4.
        /// </summary>
        private void RemoveAndUpdateOriginIndex(XEffect xeffect)
        {
            int originIndex = xeffect.OriginIndex;
            var update = GetDesendantEffects().Where(n => originIndex < n.OriginIndex).ToArray();
            foreach (var n in update)
            {
                n.OriginIndex--;
            }
        }
        /// <summary>
        /// Each child's OriginIndex is read only when its turn comes, after earlier shifts, which
        /// keeps the result consistent. Example: for a group holding 2 and 4 among 1..5, the other
        /// effects 1, 3 and 5 end as 1, 2 and 3.
        /// </summary>
        private void RemoveAndUpdateOriginIndex(XGroup xgroup)
        {
            foreach (var xeffect in xgroup.Children)
            {
                RemoveAndUpdateOriginIndex(xeffect);
            }
        }
        /// <summary>
        /// Returns every effect in display order, group children included; groups themselves are
        /// left out.
        /// </summary>
        private IEnumerable<XEffect> GetDesendantEffects()
        {
            List<XEffect> Numers = new List<XEffect>();
            foreach (var node in Nodes)
            {
                if (node is XGroup)
                {
                    foreach (var effect in (node as XGroup).Children)
                    {
                        Numers.Add(effect);
                    }
                }
                else if (node is XEffect)
                {
                    var singleEffect = node as XEffect;
                    Numers.Add(singleEffect);
                }
            }
            return Numers;
        }
        /// <summary>
        /// Uses List.Contains, so the match goes by the object's Equals rather than by UID. Only
        /// top-level groups are searched.
        /// </summary>
        public XGroup FindGroup(XEffect effect)
        {
            var groups = Nodes.OfType<XGroup>();
            foreach (var group in groups)
            {
                if (group.Children.Contains(effect))
                {
                    return group;
                }
            }
            return null;
        }
        /// <summary>
        /// Numbers the nodes 1, 2, 3… in flattened order, counting groups and all their children
        /// regardless of expansion.
        /// </summary>
        public void UpdateIndex()
        {
            int index = 1;
            foreach (var node in Nodes)
            {
                if (node is XEffect)
                {
                    (node as XEffect).Index = index++;
                }
                else if (node is XGroup)
                {
                    var group = node as XGroup;
                    (node as XGroup).Index = index++;
                    foreach (var effect in group.Children)
                    {
                        effect.Index = index++;
                    }
                }
            }
        }
        /// <summary>
        /// Takes an effect out of its group and places it right after the group. If fewer than two
        /// children remain, the group is dissolved: the leftover child goes first, then the effect.
        /// Example: [G(A, B, C)] moving B gives [G(A, C), B]; [G(A, B)] moving B gives [A, B]. An
        /// effect that is not in a group is left alone.
        /// </summary>
        public void RemoveToGroup(XEffect node)
        {
            var group = FindParentGroup(node);
            if (group == null) return;
            // The position is taken before anything changes; inserting after the group and only
            // then removing it keeps the position valid.
            int nodeIdx = Nodes.IndexOf(group) + 1;
            List<XEffect> insertEffects = new List<XEffect>();
            group.Children.Remove(node);
            bool groupRemoved = group.Children.Count < 2;
            if (groupRemoved)
            {
                insertEffects.AddRange(group.Children);
            }
            insertEffects.Add(node);
            Nodes.InsertRange(nodeIdx, insertEffects);
            if (groupRemoved)
            {
                Nodes.Remove(group);
            }
        }
        XGroup FindParentGroup(XEffect node)
        {
            return Nodes.OfType<XGroup>().FirstOrDefault(g => g.Children.Contains(node));
        }
        /// <summary>
        /// Sorts top-level effects by ShapeID. For each shape listed in ids that has at least two
        /// effects, those effects leave Nodes and go into a new group appended at the end. New
        /// group UIDs count up from GetMaxUID: a maximum of 9 gives 10, 11 and so on. Effects
        /// already inside groups are not considered, and nameDic must not be null.
        /// </summary>
        public void MakeAutoGroup(IEnumerable<int> ids, IDictionary<int, string> nameDic)
        {
            var effects = Nodes.OfType<XEffect>().ToArray();
            Dictionary<int, List<XEffect>> group = new Dictionary<int, List<XEffect>>();
            foreach (var effect in effects)
            {
                var key = effect.ShapeID;
                if (group.TryGetValue(key, out List<XEffect> v))
                {
                    v.Add(effect);
                    continue;
                }
                group.Add(key, new List<XEffect>() { effect });
            }
            //Make Group
            int maxUID = GetMaxUID();
            List<XGroup> groups = new List<XGroup>();
            // The join keeps the order of ids and skips ids that have no top-level effects.
            foreach (var pair in ids.Join(group, i => i, pair => pair.Key, (i, pair) => pair))
            {
                int id = pair.Key;
                var lst = pair.Value;
                if (lst.Count < 2)
                    continue;
                foreach (var node in lst)
                {
                    Nodes.Remove(node);
                }
                var nodeGroup = new XGroup();
                nodeGroup.UID = ++maxUID;
                nodeGroup.DisplayName = string.Format("组合 {0}", id);
                if (nameDic.TryGetValue(id, out string name))
                    nodeGroup.DisplayName = name;
                nodeGroup.Children.AddRange(lst);
                groups.Add(nodeGroup);
            }
            foreach (var group_1 in groups)
                Nodes.Add(group_1);
        }
        /// <summary>
        /// Moves top-level effects whose ShapeID is listed to the end, sorted by ShapeID; OrderBy
        /// is stable, so effects of one shape keep their order. Groups stay among the other nodes
        /// and have their own children reordered by the same rule. Example with spids {2}: [A(shape
        /// 2), B(shape 1), G] becomes [B, G, A]. Indexes are renumbered at the end.
        /// </summary>
        public void GatherByShape(IEnumerable<int> spids)
        {
            var rightNodes = Nodes.OfType<XEffect>().Where(n => spids.Contains(n.ShapeID)).OrderBy(n => n.ShapeID).ToArray();
            var otherNodes = Nodes.Where(n => !rightNodes.Contains(n)).ToArray();
            List<XNode> result = new List<XNode>(otherNodes);
            result.AddRange(rightNodes);
            // Groups are reordered in place before Nodes is replaced; these are the same group
            // objects that were copied into result.
            foreach (var group in otherNodes.OfType<XGroup>())
            {
                GatherByShape(group, spids);
            }
            Nodes = result;
            UpdateIndex();
        }
        /// <summary>
        /// Applies the same rule inside one group. It does not renumber, so Index stays as it was
        /// until UpdateIndex runs.
        /// </summary>
        public void GatherByShape(XGroup group,IEnumerable<int> spids) 
        { 
            var rightNodes = group.Children.Where(n => spids.Contains(n.ShapeID)).OrderBy(n => n.ShapeID).ToArray();
            var otherNodes = group.Children.Where(n => !rightNodes.Contains(n)).ToArray();
            List<XEffect> result = new List<XEffect>(otherNodes.ToArray());
            result.AddRange(rightNodes);
            group.Children = result;
        }
    }
}
