/*
 * Checks how XNode ranges map between the stored range and the outer range seen on the time axis.
 * Auto-reverse and repeats scale the range, and appear effects collapse to an instant. Groups and
 * selections stretch their members proportionally. Grouping, ungrouping and XML round trips keep
 * every effect's range.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TorriTro.TimeAxis;
using Xunit;

namespace IxtaVan.Tests.TimeAxis
{
    public class XNodeRangeTests
    {
        /// <summary>
        /// Makes an effect whose stored range is start..end. EffectNativeType 10 gives the scaling
        /// these tests check; the appear test switches it to 1.
        /// </summary>
        private static XEffect Effect(int uid, double start, double end, int shape = 1) =>
            new XEffect(start, end) { UID = uid, ShapeID = shape, EffectNativeType = 10 };

        /// <summary>
        /// Compares to 6 decimal places, since scaling leaves floating point residue.
        /// </summary>
        private static void AssertRange(double start, double end, TimeRangeData range)
        {
            Assert.Equal(start, range.Start, 6);
            Assert.Equal(end, range.End, 6);
        }

        [Fact]
        public void AutoReverseAndRepeatConvertBetweenOuterAndStoredRange()
        {
            var effect = Effect(1, 0, 1);
            effect.AutoReverse = true;
            effect.RepeatCount = 3;

            // The outer range 1..7 lasts 6. Divided by 2 for the reverse and by 3 for the repeats,
            // the stored range lasts 1.
            effect.SetTimeRangeData(new TimeRangeData(1, 7));

            AssertRange(1, 2, effect.TimeRangeData);
            // Going back multiplies again: 1 + 1 × 2 × 3 = 7.
            AssertRange(1, 7, effect.GetTimeRangeData());

            // 20 repeats and more stand for "until the end": the range is not scaled.
            effect.RepeatCount = 20;
            // With 20 repeats only the reverse doubles the stored length: 1 + 1 × 2 = 3.
            AssertRange(1, 3, effect.GetTimeRangeData());
        }

        [Fact]
        public void AppearEffectIsAnInstantThatMovesButKeepsItsStoredDuration()
        {
            var appear = Effect(1, 2, 2.5);
            appear.EffectNativeType = 1;

            // The effect reads as an instant at its start, though its stored range lasts 0.5.
            AssertRange(2, 2, appear.GetTimeRangeData());
            appear.SetTimeRangeData(new TimeRangeData(4, 9));
            // Setting moves the start to 4 and ignores the target length, keeping the stored 0.5,
            // so the range is 4..4.5.
            AssertRange(4, 4.5, appear.TimeRangeData);
        }

        [Fact]
        public void GroupStretchesItsChildrenProportionally()
        {
            var group = new XGroup { UID = 3 };
            group.Children.Add(Effect(1, 0, 2));
            group.Children.Add(Effect(2, 2, 4));

            // The children span 0..4 and the target 10..18 is twice as long, so each child point p
            // maps to 10 + 2p.
            group.SetTimeRangeData(new TimeRangeData(10, 18));

            // 0..2 becomes 10..14, and 2..4 becomes 14..18.
            AssertRange(10, 14, group.Children[0].GetTimeRangeData());
            AssertRange(14, 18, group.Children[1].GetTimeRangeData());
            AssertRange(10, 18, group.GetTimeRangeData());
            // A group with no children reports the default range.
            Assert.Equal(TimeRangeData.Default, new XGroup().GetTimeRangeData());
        }

        [Fact]
        public void GroupOfInstantsMovesToTheTargetStart()
        {
            var group = new XGroup { UID = 3 };
            group.Children.Add(Effect(1, 5, 5));
            group.Children.Add(Effect(2, 5, 5));

            // The children span zero length, so instead of dividing by zero every child moves to
            // the target start.
            group.SetTimeRangeData(new TimeRangeData(1, 3));

            Assert.All(group.Children, c => AssertRange(1, 1, c.GetTimeRangeData()));
        }

        [Fact]
        public void SelectionIsMovedAndStretchedAsOneBlock()
        {
            XNode[] nodes = { Effect(1, 2, 4), Effect(2, 4, 6) };
            // The selection spans 2..6 (length 4) and is squeezed into 10..12 (length 2): each
            // point p maps to 10 + (p − 2) / 2.
            XNode.SetNodesRange(nodes, new TimeRangeData(10, 12));
            AssertRange(10, 11, nodes[0].GetTimeRangeData());
            AssertRange(11, 12, nodes[1].GetTimeRangeData());

            // Nodes all at one instant map to the target start instead of NaN.
            XNode[] instants = { Effect(3, 5, 5), Effect(4, 5, 5) };
            XNode.SetNodesRange(instants, new TimeRangeData(1, 3));
            Assert.All(instants, n => AssertRange(1, 1, n.GetTimeRangeData()));

            // Each classic setter uses one part of its target: the start 7 from the first call,
            // then the duration 3 from the second, giving 7..10 for every node.
            XNode.SetNodesStartClassic(nodes, new TimeRangeData(7, 100));
            XNode.SetNodesDurationClassic(nodes, new TimeRangeData(0, 3));
            Assert.All(nodes, n => AssertRange(7, 10, n.GetTimeRangeData()));
            // Succeeds only when all nodes share a start, which it returns.
            Assert.True(XNode.TryGetSameRangeStart(nodes, out double start));
            Assert.Equal(7, start);
            // Starts 1 and 1.2 differ, so there is no common start.
            Assert.False(XNode.TryGetSameRangeStart(new XNode[] { Effect(5, 1, 2), Effect(6, 1.2, 2) }, out _));
        }

        [Fact]
        public void GroupingAndUngroupingKeepEveryEffectsRange()
        {
            var sequence = new XSequence();
            sequence.Nodes.Add(Effect(1, 0, 1, shape: 7));
            sequence.Nodes.Add(Effect(2, 3, 5, shape: 8));
            sequence.Nodes.Add(Effect(3, 1, 2, shape: 7));

            // Effects on shape 7 (UIDs 1 and 3) are gathered into a new group; the empty
            // dictionary supplies no names.
            sequence.MakeAutoGroup(new[] { 7 }, new System.Collections.Generic.Dictionary<int, string>());

            var group = Assert.IsType<XGroup>(sequence.Nodes.Last());
            // The new group takes the next UID after the highest in use, 3.
            Assert.Equal(4, group.UID);
            Assert.Equal(new[] { 1, 3 }, group.Children.Select(c => c.UID));
            // The group spans its children: 0..1 and 1..2 give 0..2.
            AssertRange(0, 2, group.GetTimeRangeData());

            var child = group.Children[1];
            // Takes the child with UID 3 out of the group.
            sequence.RemoveToGroup(child);

            // A group left with one child is dissolved: [2, 1, 3].
            Assert.Equal(new[] { 2, 1, 3 }, sequence.Nodes.Select(n => n.UID));
            // Effect 3 keeps its own range 1..2 after leaving the group.
            AssertRange(1, 2, sequence.GetNode(3).GetTimeRangeData());
        }

        [Fact]
        public void SequenceXmlKeepsRangesAndGroups()
        {
            var sequence = new XSequence();
            var group = new XGroup { UID = 5, IsExtend = true };
            group.Children.Add(Effect(1, 0.5, 1.5));
            sequence.Nodes.Add(group);
            sequence.Nodes.Add(Effect(2, 2, 4.25));

            var serializer = new XmlSerializer(typeof(XSequence));
            var writer = new StringWriter();
            serializer.Serialize(writer, sequence);
            // The stored range is written as a rangedata element with start and end attributes.
            Assert.Contains("<rangedata start=\"2\" end=\"4.25\"", writer.ToString());

            var read = (XSequence)serializer.Deserialize(new StringReader(writer.ToString()));
            var readGroup = Assert.IsType<XGroup>(read.Nodes[0]);
            // The child inside the extended group keeps its stored range through the round trip.
            AssertRange(0.5, 1.5, readGroup.Children[0].TimeRangeData);
            AssertRange(2, 4.25, read.Nodes[1].GetTimeRangeData());
        }
    }
}
