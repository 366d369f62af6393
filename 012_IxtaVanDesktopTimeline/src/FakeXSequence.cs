/*
 * Builds a sequence out of the effects and groups saved in shape tag data, then uses it to order a
 * set of new effects. The constructor gives every saved effect and group the shape's new ID, sorts
 * them, and wraps the result in a VisitedXSequence. Build then matches each incoming effect
 * against that wrapper. Matched effects are placed by their saved index, and effects of one group
 * are collected in an AbstractGroupPool and expanded where the group sits. Unmatched effects
 * follow at the end, and EffectIndexComparer lets groups drop children that share an Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorriTro.TimeAxis;

namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// 모방 시퀀스
    /// </summary>
    public class FakeXSequence : XSequence
    {
        /// <summary>
        /// Matching view of this object's own Nodes, created last in the constructor so it sees the
        /// sorted list.
        /// </summary>
        private VisitedXSequence _originSequence;

        /// <summary>
        ///     FakeXSequence 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        public FakeXSequence(IEnumerable<XShapeEffectInfo> infos)
        {
            var groups = ExtractGroups(infos);
            var effects = ExtractEffects(infos);
            var allNodes = new List<XNode>();
            allNodes.AddRange(effects);
            allNodes.AddRange(groups);
            // Sorts by Index, then by time range start. OrderBy is stable, so when both keys tie,
            // effects (added first) come before groups.
            Nodes = allNodes.OrderBy(n => n.Index).ThenBy(n => n.GetTimeRangeData().Start).ToList();
            _originSequence = new VisitedXSequence(this);
        }

        /// <summary>
        /// Returns the matched nodes in saved order, followed by the unmatched effects in their
        /// input order. The Index of each matched input effect is overwritten with the saved index.
        /// </summary>
        public XNode[] Build(IEnumerable<XEffect> effects)
        {
            var abstractGroupPool = new AbstractGroupPool();
            // Starts with every input effect; matched ones are removed, so what remains is the
            // unmatched tail appended at the end.
            var result = new List<XEffect>(effects);
            var matchedList = new List<VisitedXNode>();
            // Arrival counter stored as SecondaryIndex, which breaks ties between matched entries
            // with the same Index so input order survives.
            int sublabel = 1;
            foreach (var eff in effects)
            {
                var find = _originSequence.Match(eff);
                if (find != null)
                {
                    eff.Index = find.Index;
                    if (find.Group == null)
                    {
                        result.Remove(eff);
                        matchedList.Add(new VisitedXNode()
                        {
                            Index = find.Index,
                            Node = eff,
                            SecondaryIndex = sublabel++
                        });
                    }
                    else
                    {
                        // Only the first effect of a group puts the group into matchedList, at the
                        // group's own index. Later effects of that group only join its pool list,
                        // so each group is emitted once.
                        XGroup group = find.Group.Group;
                        if (abstractGroupPool.TryGetValue(group, out var effList))
                        {
                            result.Remove(eff);
                            effList.Add(eff);
                        }
                        else
                        {
                            result.Remove(eff);
                            effList = new List<XEffect>() { eff };
                            abstractGroupPool.Add(group, effList);
                            matchedList.Add(new VisitedXNode()
                            {
                                Index = find.Group.Index,
                                Node = group,
                                SecondaryIndex = sublabel++
                            });
                        }
                    }
                }
            }

            var combined = BuildMatchedResult(matchedList, abstractGroupPool).ToList();
            combined.AddRange(result);
            return combined.ToArray();
        }

        /// <summary>
        /// Walks matchedList by Index, then by arrival rank. Plain effects are copied through, and
        /// each group is replaced by whatever AbstractGroupPool.Combine returns for its collected
        /// effects, with no shape info map passed. Groups that yield nothing add nothing.
        /// </summary>
        private XNode[] BuildMatchedResult(
            IList<VisitedXNode> matchedList,
            AbstractGroupPool abstractGroupPool)
        {
            var list = new List<XNode>();
            Core.Logger.Trace($"FakeXSequence.BuildMatchedResult: matchList count {matchedList.Count}");
            foreach (var node in matchedList.OrderBy(i => i.Index).ThenBy(i => i.SecondaryIndex).Select(i => i.Node).ToList())
            {
                if (node is XEffect)
                {
                    var effect = node as XEffect;
                    list.Add(effect);
                }
                else if (node is XGroup)
                {
                    var group = node as XGroup;
                    if (abstractGroupPool.TryGetValue(group, out var effects))
                    {
                        var result = abstractGroupPool.Combine(group, effects, null);
                        if (result.Length != 0)
                        {
                            list.AddRange(result);
                        }
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Creates one XEffect per saved effect of every info, each given the info's NewShapeID so
        /// it lines up with effects on the copied shapes.
        /// </summary>
        private XEffect[] ExtractEffects(IEnumerable<XShapeEffectInfo> infos)
        {
            var effects = new List<XEffect>();
            foreach (var info in infos)
            {
                foreach (var eff in info.Effects)
                {
                    var neoEffect = new XEffect(eff)
                    {
                        ShapeID = info.NewShapeID
                    };
                    effects.Add(neoEffect);
                }
            }
            return effects.ToArray();
        }

        /// <summary>
        /// Merges saved groups across infos by UID, so a group spread over several shapes becomes
        /// one group whose children carry their own shape's new ID. Example: UID 7 with children of
        /// Index 3,4 on one shape and 4,5 on another merges to 3,4,4,5, is reduced to 3,4,5 and
        /// kept.
        /// </summary>
        private XGroup[] ExtractGroups(IEnumerable<XShapeEffectInfo> infos)
        {
            var map = new Dictionary<int, XGroup>();
            foreach (var info in infos)
            {
                foreach (var group in info.Groups)
                {
                    int key = group.UID;
                    var copiedGroup = new XGroup(group);
                    foreach (var eff in copiedGroup.Children)
                    {
                        eff.ShapeID = info.NewShapeID;
                    }

                    if (map.TryGetValue(key, out var foundGroup))
                    {
                        foundGroup.Children.AddRange(copiedGroup.Children);
                    }
                    else
                    {
                        map.Add(key, copiedGroup);
                    }
                }
            }

            var groups = map.Values.ToArray();
            int len = groups.Length;

            for (int i = 0; i < len; i++)
            {
                // Distinct keeps the first child for each Index and drops later ones with the same
                // Index.
                var uniqueEffects = groups[i].Children.Distinct(new EffectIndexComparer()).ToList();
                groups[i].Children = uniqueEffects;
            }
            // Groups left with fewer than two children are dropped; their effects still enter the
            // sequence through ExtractEffects.
            return groups.Where(g => g.Children.Count >= 2).ToArray();
        }
    }
    /// <summary>
    /// Treats two effects as equal when their Index matches. The hash is the Index itself, which
    /// keeps it consistent with Equals.
    /// </summary>
    internal class EffectIndexComparer : IEqualityComparer<XEffect>
    {
        public bool Equals(XEffect x, XEffect y)
        {
            return x.Index == y.Index;
        }

        public int GetHashCode(XEffect obj)
        {
            return obj.Index;
        }
    }
}
