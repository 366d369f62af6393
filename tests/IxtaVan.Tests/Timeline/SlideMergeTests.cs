/*
 * Checks SlideMergeContext, which matches pasted effects to their source effects through the old
 * shape ids in XShapeEffectInfo. It then rebuilds them in the source sequence's order and groups.
 * Effects whose source is gone land in MatchedFailedList, and effects with no copy info land in
 * AppendList. Match must run before Build, as Merge does.
 */
using System.Collections.Generic;
using System.Linq;
using IxtaVan.Desktop.Timeline;
using TorriTro.TimeAxis;
using Xunit;

namespace IxtaVan.Tests.Timeline
{
    /// <summary>
    /// Effects copied from slide 256 onto new shapes are put back in the source slide's order and
    /// groups (the merge that TimelineCore.Reback runs for pasted shapes).
    /// </summary>
    public class SlideMergeTests
    {
        /// <summary>
        /// Each effect runs one second from its start.
        /// </summary>
        private static XEffect Fly(int shapeId, double start = 0) =>
            new XEffect(start, start + 1) { ShapeID = shapeId, EffectNativeType = 2, BehaviorCode = "mp" };

        private static XShapeEffectInfo Copied(int newShape, int oldShape, int oldSlide = 256) =>
            new XShapeEffectInfo { NewShapeID = newShape, OldShapeID = oldShape, OldSlideID = oldSlide };

        private static SlideMergeContext Merge(XSequence origin, IEnumerable<XEffect> pasted, params XShapeEffectInfo[] infos)
        {
            // Infos are keyed by the new shape id; a duplicate new id would make ToDictionary
            // throw.
            var context = new SlideMergeContext(256, origin, pasted, infos.ToDictionary(i => i.NewShapeID));
            context.Match();
            context.Build();
            return context;
        }

        [Fact]
        public void PastedEffectsTakeTheSourceOrderAndGroups()
        {
            var origin = new XSequence();
            origin.Nodes.Add(Fly(1));
            origin.Nodes.Add(new XGroup { Name = "pair", Children = new List<XEffect> { Fly(2), Fly(3) } });

            XEffect a = Fly(11), b = Fly(12), c = Fly(13), unknown = Fly(14), noData = Fly(15);
            // Pasted in scrambled order. Shape 14 points at old shape 9, which the source lacks,
            // and shape 15 has no info at all.
            var merge = Merge(origin, new[] { c, noData, a, unknown, b },
                Copied(11, 1), Copied(12, 2), Copied(13, 3), Copied(14, 9));

            Assert.Equal(2, merge.ResultList.Count);
            // The pasted effects themselves are placed, not copies of them.
            Assert.Same(a, merge.ResultList[0]);
            var group = Assert.IsType<XGroup>(merge.ResultList[1]);
            Assert.Equal("pair", group.Name);
            // A new group with the source name holds the copies in source order, though c was
            // pasted first.
            Assert.Equal(new[] { b, c }, group.Children);
            Assert.Equal(new XNode[] { unknown }, merge.MatchedFailedList);
            Assert.Equal(new[] { noData }, merge.AppendList);
        }

        [Fact]
        public void RepeatedPastesAreInterleavedPastePerPaste()
        {
            var origin = new XSequence();
            origin.Nodes.Add(Fly(1));
            origin.Nodes.Add(Fly(2, 1));

            XEffect a1 = Fly(11), a2 = Fly(12), a3 = Fly(13);
            XEffect b1 = Fly(21, 1), b2 = Fly(22, 1), b3 = Fly(23, 1);
            var merge = Merge(origin, new[] { b1, a1, b2, a2, b3, a3 },
                Copied(11, 1), Copied(12, 1), Copied(13, 1), Copied(21, 2), Copied(22, 2), Copied(23, 2));

            // Each source effect was pasted three times. The n-th copy of shape 1 and the n-th
            // copy of shape 2 form the n-th repeat of the source order, so the copies alternate.
            Assert.Equal(new XNode[] { a1, b1, a2, b2, a3, b3 }, merge.ResultList);
        }

        [Fact]
        public void UnmatchedEffectsAreRegroupedFromTheirShapesSavedGroups()
        {
            // Shape 31 came from a shape that is no longer in slide 256's sequence; its own tags
            // still say that its two effects formed group "saved".
            var info = Copied(31, 5);
            XEffect savedX = Fly(5), savedY = Fly(5, 2);
            savedX.UID = 7; savedX.Index = 2;
            savedY.UID = 8; savedY.Index = 3;
            info.Effects.AddRange(new[] { savedX, savedY });
            // The saved group holds copies of the saved effects, made with XEffect's copy
            // constructor.
            info.Groups.Add(new XGroup { UID = 6, Index = 1, Name = "saved", Children = new List<XEffect> { new XEffect(savedX), new XEffect(savedY) } });

            XEffect x = Fly(31), y = Fly(31, 2);
            var merge = Merge(new XSequence(), new[] { y, x }, info);

            var group = Assert.IsType<XGroup>(Assert.Single(merge.MatchedFailedList));
            Assert.Equal("saved", group.Name);
            // Pasted as y, x, they come back grouped in the saved order.
            Assert.Equal(new[] { x, y }, group.Children);
        }
    }
}
