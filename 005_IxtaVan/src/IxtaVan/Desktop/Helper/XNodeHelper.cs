/*
 * Copies timeline edits onto a PowerPoint animation Sequence and reads shared settings back from
 * it. Every method that takes a Sequence walks the nodes the same way. A top-level XEffect is used
 * unless an XGroup in the same collection also holds it, each XGroup contributes its child
 * effects, and any OriginIndex outside 1..Count is skipped. OriginIndex is therefore the only link
 * between a timeline node and its effect. ResortSequence reorders the effects and rewrites those
 * indices, so later calls address the reordered sequence; the two expression setters change only
 * timeline nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxtaVan.Desktop.Timeline;
using TorriTro.TimeAxis;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Desktop.Helper
{
    [Description("亲爱的破解者你好，又见面了，非常感谢你能光顾我们插件中复杂度超高的时间轴系统！\r\n我们从控件到和 PPT 的实际交互，以及相关算法实现都是有做的哦，相比普通人对于时间轴控件的绘制这件事就开始发憷了吧hhh\r\n我们时间轴涉及的代码真的很多，你直接粘贴可能搞不定哦，我非常建议你使用 dnspy 来断点调试一下！")]
    public static class XNodeHelper
    {
        /// <summary>
        /// Writes each node's start and duration to its effect as the trigger delay and duration,
        /// converting the double timeline values to the float Timing properties.
        /// </summary>
        public static void SyncSequence(Sequence sequence, IEnumerable<XNode> nodes)
        {
            Sequence sequence2 = sequence;
            // Count is read once; the 1..Count checks below rely on it and on the 1-based indexing
            // of Sequence.
            int count = sequence2.Count;
            foreach (XNode node in nodes)
            {
                if (node is XEffect effectNode)
                {
                    // An effect that also sits inside a group in the same collection is left to
                    // the group branch, so its effect is written once, not twice; this scans every
                    // group for every effect, so cost grows with nodes times groups.
                    bool y = nodes.OfType<XGroup>().Any(g => g.Children.Contains(effectNode));
                    if (y)
                    {
                        continue;
                    }
                    // Indices above Count (e.g. 6 when the slide has 5 effects) have no matching
                    // effect and are skipped silently.
                    if (effectNode.OriginIndex > count)
                    {
                        continue;
                    }
                    // Zero or negative indices, such as the -1 that ResortSequence assigns, mark
                    // nodes without an effect.
                    if (effectNode.OriginIndex <= 0)
                    {
                        continue;
                    }
                    Effect effect = sequence2[effectNode.OriginIndex];
                    effect.Timing.TriggerDelayTime = (float)effectNode.TimeRangeData.Start;
                    effect.Timing.Duration = (float)effectNode.TimeRangeData.GetDuration();
                }
                else if (node is XGroup groupNode)
                {
                    // Group children are not checked against other groups, so a child held by two
                    // selected groups is written twice, the last write winning.
                    foreach (XEffect childNode in groupNode.Children)
                    {
                        if (childNode.OriginIndex > count)
                        {
                            continue;
                        }
                        if (childNode.OriginIndex <= 0)
                        {
                            continue;
                        }
                        Effect effect2 = sequence2[childNode.OriginIndex];
                        effect2.Timing.TriggerDelayTime = (float)childNode.TimeRangeData.Start;
                        effect2.Timing.Duration = (float)childNode.TimeRangeData.GetDuration();
                    }
                }
            }
        }

        /// <summary>
        /// Applies smooth easing: smoothStart goes to Accelerate and smoothEnd to Decelerate on
        /// every matched effect.
        /// </summary>
        public static void SyncSequenceSmooth(Sequence sequence, IEnumerable<XNode> nodes, float smoothStart, float smoothEnd)
        {
            Sequence sequence2 = sequence;
            int count = sequence2.Count;
            foreach (XNode node in nodes)
            {
                if (node is XEffect effectNode)
                {
                    bool y = nodes.OfType<XGroup>().Any((XGroup g) => g.Children.Contains(effectNode));
                    if (y)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex > count)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex <= 0)
                    {
                        continue;
                    }
                    Effect effect = sequence2[effectNode.OriginIndex];
                    effect.Timing.Accelerate = smoothStart;
                    // Bounce intensity is zeroed so the effect keeps only the smooth start and end
                    // set here.
                    effect.Timing.BounceEndIntensity = 0f;
                    effect.Timing.Decelerate = smoothEnd;
                }
                else if (node is XGroup groupNode)
                {
                    foreach (XEffect childNode in groupNode.Children)
                    {
                        if (childNode.OriginIndex > count)
                        {
                            continue;
                        }
                        if (childNode.OriginIndex <= 0)
                        {
                            continue;
                        }
                        Effect effect2 = sequence2[childNode.OriginIndex];
                        effect2.Timing.Accelerate = smoothStart;
                        effect2.Timing.BounceEndIntensity = 0f;
                        effect2.Timing.Decelerate = smoothEnd;
                    }
                }
            }
        }

        /// <summary>
        /// Applies bounce easing: Accelerate takes smoothStart, Decelerate is zeroed and
        /// BounceEndIntensity takes bounceEnd, the reverse of the smooth variant.
        /// </summary>
        public static void SyncSequenceBounce(Sequence sequence, IEnumerable<XNode> nodes, float smoothStart, float bounceEnd)
        {
            Sequence sequence2 = sequence;
            int count = sequence2.Count;
            foreach (XNode node in nodes)
            {
                if (node is XEffect effectNode)
                {
                    bool y = nodes.OfType<XGroup>().Any((XGroup g) => g.Children.Contains(effectNode));
                    if (y)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex > count)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex <= 0)
                    {
                        continue;
                    }
                    Effect effect = sequence2[effectNode.OriginIndex];
                    effect.Timing.Accelerate = smoothStart;
                    effect.Timing.Decelerate = 0f;
                    effect.Timing.BounceEndIntensity = bounceEnd;
                }
                else if (node is XGroup groupNode)
                {
                    foreach (XEffect childNode in groupNode.Children)
                    {
                        if (childNode.OriginIndex > count)
                        {
                            continue;
                        }
                        if (childNode.OriginIndex <= 0)
                        {
                            continue;
                        }
                        Effect effect2 = sequence2[childNode.OriginIndex];
                        effect2.Timing.Accelerate = smoothStart;
                        effect2.Timing.Decelerate = 0f;
                        effect2.Timing.BounceEndIntensity = bounceEnd;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Accelerate value shared by all matched effects, for showing a single easing
        /// setting for the selection.
        /// </summary>
        public static float GetSequenceSmoothStart(Sequence sequence, IEnumerable<XNode> nodes)
        {
            List<float> starts = new List<float>();
            Sequence sequence2 = sequence;
            int count = sequence2.Count;
            IEnumerable<float> enumerable;
            foreach (XNode node in nodes)
            {
                if (node is XEffect effectNode)
                {
                    bool y = nodes.OfType<XGroup>().Any((XGroup g) => g.Children.Contains(effectNode));
                    if (y)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex > count)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex <= 0)
                    {
                        continue;
                    }
                    Effect effect = sequence2[effectNode.OriginIndex];
                    // Rounding to three places makes values such as 0.3000001 and 0.3 count as the
                    // same setting in the Distinct step.
                    starts.Add((float)Math.Round(effect.Timing.Accelerate, 3));
                }
                else if (node is XGroup groupNode)
                {
                    foreach (XEffect childNode in groupNode.Children)
                    {
                        if (childNode.OriginIndex > count)
                        {
                            continue;
                        }
                        if (childNode.OriginIndex <= 0)
                        {
                            continue;
                        }
                        Effect effect2 = sequence2[childNode.OriginIndex];
                        starts.Add((float)Math.Round(effect2.Timing.Accelerate, 3));
                    }
                }
            }
            enumerable = starts.Distinct();
            // One distinct value is returned as is; no matched effects gives 0; two or more
            // distinct values make SingleOrDefault throw InvalidOperationException, so callers
            // must expect that when effects differ.
            return enumerable.SingleOrDefault();
        }

        /// <summary>
        /// Same walk and rounding as GetSequenceSmoothStart, but over Decelerate.
        /// </summary>
        public static float GetSequenceSmoothEnd(Sequence sequence, IEnumerable<XNode> nodes)
        {
            List<float> ends = new List<float>();
            Sequence sequence2 = sequence;
            int count = sequence2.Count;
            IEnumerable<float> enumerable;
            foreach (XNode node in nodes)
            {
                if (node is XEffect effectNode)
                {
                    bool y = nodes.OfType<XGroup>().Any((XGroup g) => g.Children.Contains(effectNode));
                    if (y)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex > count)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex <= 0)
                    {
                        continue;
                    }
                    Effect effect = sequence2[effectNode.OriginIndex];
                    ends.Add((float)Math.Round(effect.Timing.Decelerate, 3));
                }
                else if (node is XGroup groupNode)
                {
                    foreach (XEffect childNode in groupNode.Children)
                    {
                        if (childNode.OriginIndex > count)
                        {
                            continue;
                        }
                        if (childNode.OriginIndex <= 0)
                        {
                            continue;
                        }
                        Effect effect2 = sequence2[childNode.OriginIndex];
                        ends.Add((float)Math.Round(effect2.Timing.Decelerate, 3));
                    }
                }
            }
            enumerable = ends.Distinct();
            return enumerable.SingleOrDefault();
        }

        /// <summary>
        /// Same walk and rounding, over BounceEndIntensity; empty yields 0 and mixed values throw.
        /// </summary>
        public static float GetSequenceBounce(Sequence sequence, IEnumerable<XNode> nodes)
        {
            List<float> ends = new List<float>();
            Sequence sequence2 = sequence;
            int count = sequence2.Count;
            IEnumerable<float> enumerable;
            foreach (XNode node in nodes)
            {
                if (node is XEffect effectNode)
                {
                    bool y = nodes.OfType<XGroup>().Any((XGroup g) => g.Children.Contains(effectNode));
                    if (y)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex > count)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex <= 0)
                    {
                        continue;
                    }
                    Effect effect = sequence2[effectNode.OriginIndex];
                    ends.Add((float)Math.Round(effect.Timing.BounceEndIntensity, 3));
                }
                else if (node is XGroup groupNode)
                {
                    foreach (XEffect childNode in groupNode.Children)
                    {
                        if (childNode.OriginIndex > count)
                        {
                            continue;
                        }
                        if (childNode.OriginIndex <= 0)
                        {
                            continue;
                        }
                        Effect effect2 = sequence2[childNode.OriginIndex];
                        ends.Add((float)Math.Round(effect2.Timing.BounceEndIntensity, 3));
                    }
                }
            }
            enumerable = ends.Distinct();
            return enumerable.SingleOrDefault();
        }

        /// <summary>
        /// Collects the indices of every matched effect first and deletes them afterwards, because
        /// deleting while walking would shift the indices still to be used.
        /// </summary>
        public static void DeleteNodes(Sequence sequence, IEnumerable<XNode> nodes)
        {
            Sequence sequence2 = sequence;
            int count = sequence2.Count;
            List<int> list = new List<int>();
            foreach (XNode node in nodes)
            {
                if (node is XEffect effectNode)
                {
                    bool y = nodes.OfType<XGroup>().Any((XGroup g) => g.Children.Contains(effectNode));
                    if (y)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex > count)
                    {
                        continue;
                    }
                    if (effectNode.OriginIndex <= 0)
                    {
                        continue;
                    }
                    // The fetched effect is not used here; only the index is kept.
                    Effect effect = sequence2[effectNode.OriginIndex];
                    list.Add(effectNode.OriginIndex);
                }
                else if (node is XGroup groupNode)
                {
                    foreach (XEffect childNode in groupNode.Children)
                    {
                        if (childNode.OriginIndex > count)
                        {
                            continue;
                        }
                        if (childNode.OriginIndex <= 0)
                        {
                            continue;
                        }
                        Effect effect = sequence2[childNode.OriginIndex];
                        if (!list.Contains(childNode.OriginIndex))
                        {
                            list.Add(childNode.OriginIndex);
                        }
                    }
                }
            }
            // Deleting from the highest index down keeps lower indices valid: for [2, 5, 3] the
            // order is 5, 3, 2, and removing 5 leaves 3 and 2 pointing at the same effects.
            list.Sort();
            list.Reverse();
            foreach (var item in list)
            {
                Effect effect3 = sequence[item];
                effect3.Delete();
            }
            list.Clear();
        }

        /// <summary>
        /// Reorders the slide's effects to match the order of the timeline's effect descendants and
        /// renumbers each node's OriginIndex to its new 1-based position.
        /// </summary>
        public static void ResortSequence(Sequence sequence, XSequence xsequence)
        {
            // The descendants are in timeline order, and that order becomes the new effect order.
            XEffect[] descendants = xsequence.GetDesendants(true);
            List<Effect> orgEffects = new List<Effect>();
            int count = sequence.Count;
            foreach (XEffect xEffect in descendants)
            {
                int originIndex = xEffect.OriginIndex;
                // Effect references are captured before anything moves, because moving changes
                // what each index points to.
                if (originIndex > 0 && originIndex <= count)
                {
                    orgEffects.Add(sequence[originIndex]);
                    // The new index is the effect's position in the rebuilt order: with Count 5
                    // and descendants at 3, 1, 7, the list becomes [e3, e1] and the nodes get 1, 2
                    // and -1.
                    xEffect.OriginIndex = orgEffects.Count;
                }
                else
                {
                    // Marks a node with no effect so the range checks in the other methods skip
                    // it.
                    xEffect.OriginIndex = -1;
                }
            }
            // Without this return, orgEffects[0] would throw when no node maps to an effect.
            if (orgEffects.Count == 0) return;
            // Anchors the first effect at the front; each later one is then placed right after its
            // predecessor, building the order one step at a time.
            orgEffects[0].MoveTo(1);
            for (int i = 1; i < orgEffects.Count; i++)
            {
                Effect effect = orgEffects[i];
                effect.MoveAfter(orgEffects[i - 1]);
            }
        }

        /// <summary>
        /// Gives every node the duration from the typed expression while keeping its start; with
        /// start 1.5 and an expression evaluating to 2, the new range is built from delay 1.5 and
        /// duration 2.
        /// </summary>
        public static void SetNodesDurationExp(XNode[] nodes, string exp)
        {
            foreach (var node in nodes)
            {
                // The expression is evaluated again for each node; when it fails to parse, that
                // node keeps its old range and no error is reported.
                if (TimelineExp.TryCalculate(exp, out double result))
                {
                    double heard = node.GetTimeRangeData().Start;
                    var newTimeRangeData = TimeRangeData.FromDelayDuration(heard, result);
                    node.SetTimeRangeData(newTimeRangeData);
                }
            }
        }

        /// <summary>
        /// Moves every node to the start from the typed expression while keeping each node's own
        /// duration, so a 2-second node stays 2 seconds long wherever it lands.
        /// </summary>
        public static void SetNodesStartExp(XNode[] nodes, string exp)
        {
            foreach (var node in nodes)
            {
                if (TimelineExp.TryCalculate(exp, out double result))
                {
                    // The duration is read before the range is replaced, because SetTimeRangeData
                    // overwrites the values it comes from.
                    double duration = node.GetTimeRangeData().GetDuration();
                    var newTimeRangeData = TimeRangeData.FromDelayDuration(result, duration);
                    node.SetTimeRangeData(newTimeRangeData);
                }
            }
        }
    }
}
