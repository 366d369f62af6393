/*
 * Rebuilds groups for effects that lost their group by matching them against a template group's
 * children. Combine picks the matching rule. With shape info, each effect is mapped back to its
 * old shape ID and compared with IsSimilar; without it, effects are compared with IsRawEqual. Each
 * pass walks the template children in order and pulls out at most one match per child. Two or more
 * matches become a copy of the template group, and a single match becomes a lone effect. Passes
 * repeat until one matches nothing, and leftovers are returned as lone effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorriTro.TimeAxis;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using IxtaVan.Core;

namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// 未匹配对象池
    /// </summary>
    public class AbstractGroupPool : Dictionary<XGroup, List<XEffect>>
    {
        /// <summary>
        /// When infos is given, it must contain every effect's ShapeID, because CombineAccurate
        /// indexes it without checking.
        /// </summary>
        public XNode[] Combine(XGroup xgroup, IList<XEffect> effects, IDictionary<int, XShapeEffectInfo> infos)
        {
            Logger.Trace($"AbstractGroupPool.Combine: 开始进行未匹配组的尽可能重新合并");
            if (infos != null) return CombineAccurate(xgroup, effects, infos);
            else return CombineRaw(xgroup, effects);
        }

        /// <summary>
        /// 根据二进制进行组合
        /// </summary>
        /// <param name="xgroup"></param>
        /// <param name="effects"></param>
        /// <param name="infos"></param>
        /// <returns></returns>
        public XNode[] CombineAccurate(XGroup xgroup, IList<XEffect> effects, IDictionary<int, XShapeEffectInfo> infos)
        {
            List<XNode> outputGroups = new List<XNode>();

            // 将 @true 的对象还原到他原本的ID添加到 @candicates - test 列表
            List<Tuple<XEffect, XEffect>> candidates = new List<Tuple<XEffect, XEffect>>();
            foreach (XEffect effect in effects)
            {
                var shapeId = effect.ShapeID;
                // Throws KeyNotFoundException when the effect's shape is missing from infos.
                var oldShapeId = infos[shapeId].OldShapeID;
                // The copy carries the old shape ID so it can be compared with the template
                // children. The real effect travels beside it in the tuple, and only the real
                // effect is output.
                var test = new XEffect(effect) { ShapeID = oldShapeId };

                // test 作为在原始位置上的对象存储
                candidates.Add(new Tuple<XEffect, XEffect>(test, effect));
            }

            // Example: children [A, B] and candidates matching A, B, A. Pass 1 takes the first
            // A-match and the B-match and forms a group of 2. Pass 2 takes the second A-match as a
            // lone effect. Then no candidates remain.
            while (candidates.Count != 0)
            {
                // Candidate count at the start of the pass. If the pass removes nothing, every
                // later pass would give the same result, so the loop ends.
                int loopStart = candidates.Count;

                // 候选对象
                Int32 count = xgroup.Children.Count;
                List<XEffect> candidatesToGroup = new List<XEffect>(count);

                // 原对象的顺序移动
                for (int position = 0; position < count && candidates.Count != 0; position++)
                {
                    XEffect child = xgroup.Children[position];

                    // Takes the first remaining candidate in input order. A removed candidate
                    // can't match twice.
                    var matchPair = candidates.FirstOrDefault(t =>
                    {
                        return t.Item1.IsSimilar(child);
                    });
                    if(matchPair != null)
                    {
                        candidatesToGroup.Add(matchPair.Item2);
                        candidates.Remove(matchPair);
                    }
                }

                if (candidatesToGroup.Count >= 2)
                {
                    // 有至少2个全等属性对象的组成一个小组
                    XGroup group = new XGroup
                    {
                        Name = xgroup.Name,
                        DisplayName = xgroup.DisplayName,
                        Color = xgroup.Color,
                        Index = xgroup.Index,

                        IsExtend = false,
                        Children = new List<XEffect>(candidatesToGroup)
                    };
                    outputGroups.Add(group);
                    
                }
                else if (candidatesToGroup.Count == 1)
                {
                    outputGroups.Add(candidatesToGroup.First());
                }

                if (candidates.Count >= loopStart)
                {
                    break;
                }
            }

            // Effects no template child matched are kept, each as a lone node after the groups.
            if (candidates.Count != 0)
            {
                outputGroups.AddRange(candidates.Select(t => t.Item2).ToArray());
            }

            return outputGroups.ToArray();
        }

        /// <summary>
        /// Same passes as CombineAccurate, with effects compared to the template children by
        /// IsRawEqual; the output holds the input effects.
        /// </summary>
        public XNode[] CombineRaw(XGroup xgroup, IList<XEffect> effects)
        {
            List<XNode> outputGroups = new List<XNode>();

            List<XEffect> candidates = new List<XEffect>(effects);
            while (candidates.Count != 0)
            {
                int loopStart = candidates.Count;
                Int32 count = xgroup.Children.Count;
                List<XEffect> candidatesToGroup = new List<XEffect>(count);
                for (int position = 0; position < count && candidates.Count != 0; position++)
                {
                    XEffect child = xgroup.Children[position];

                    // A matched candidate is removed, so it counts once even when it equals
                    // several children.
                    var matchedEffect = candidates.FirstOrDefault(e => e.IsRawEqual(child));
                    if (matchedEffect != null)
                    {
                        candidatesToGroup.Add(matchedEffect);
                        candidates.Remove(matchedEffect);
                        Logger.Trace($"AbstractGroupPool.CombineRaw: index {matchedEffect.OriginIndex} 已被放入候选队列");
                    }
                }

                if (candidatesToGroup.Count >= 2)
                {
                    // 有至少2个全等属性对象的组成一个小组
                    XGroup group = new XGroup
                    {
                        Name = xgroup.Name,
                        DisplayName = xgroup.DisplayName,
                        Color = xgroup.Color,
                        Index = xgroup.Index,

                        IsExtend = false,
                        Children = new List<XEffect>(candidatesToGroup)
                    };
                    outputGroups.Add(group);
                }
                else if (candidatesToGroup.Count == 1)
                {
                    outputGroups.Add(candidatesToGroup.First());
                }

                

                if (candidates.Count >= loopStart)
                {
                   break;
                }
            }

            if(candidates.Count != 0)
            {
                outputGroups.AddRange(candidates);
            }

            return outputGroups.ToArray();
        }
    }
}
