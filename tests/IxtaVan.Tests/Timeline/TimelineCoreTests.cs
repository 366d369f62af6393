/*
 * Drives TimelineCore against fake PowerPoint objects built with OfficeFake: slides with shapes,
 * tags, main sequences and custom XML parts. ForceReback reads a slide into an XSequence, and
 * Reback rebuilds a sequence after PowerPoint changed it while keeping user names and colours.
 * SaveToShapes and SaveTimeline write the timeline into shape tags and the XSequenceCache, and the
 * cache is flushed into slide custom XML and read back. TagResolver's time markers are checked in
 * slide tags, including under a comma decimal culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IxtaVan.Core;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.Timeline;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using TorriTro.TimeAxis;
using Xunit;

namespace IxtaVan.Tests.Timeline
{
    /// <summary>
    /// A slide's timeline is saved into its shapes' tags; shapes copied with their tags onto
    /// another slide get back the order, group, name and colour of the source timeline.
    /// </summary>
    public class TimelineCoreTests
    {
        /// <summary>
        /// Every shape is visible and has its own fake tags, optionally seeded with a given list,
        /// which the shape then shares.
        /// </summary>
        private static Shape NewShape(int id, List<KeyValuePair<string, string>> tags = null) =>
            OfficeFake.Create<Shape>(new { Id = id, Name = "Shape " + id, Visible = MsoTriState.msoTrue, Tags = FakeTags.Create(tags) });

        /// <summary>
        /// A fly-in effect triggered after the previous one, with one motion behavior, no reverse
        /// and one repeat. Its name joins a full-width colon and the shape name.
        /// </summary>
        private static Effect Fly(Shape shape, float delay, float duration, int index)
        {
            var behaviors = new List<AnimationBehavior> { OfficeFake.Create<AnimationBehavior>(new { Type = MsoAnimType.msoAnimTypeMotion }) };
            var timing = OfficeFake.Create<Timing>(new
            {
                TriggerDelayTime = delay,
                Duration = duration,
                AutoReverse = MsoTriState.msoFalse,
                TriggerType = MsoAnimTriggerType.msoAnimTriggerAfterPrevious,
                RepeatCount = 1,
            });
            return OfficeFake.Create<Effect>(new
            {
                Shape = shape,
                DisplayName = "Fly：" + shape.Name,
                EffectType = MsoAnimEffect.msoAnimEffectFly,
                Exit = MsoTriState.msoFalse,
                Index = index,
                Timing = timing,
                Behaviors = OfficeFake.Items<AnimationBehaviors>(behaviors),
            });
        }

        /// <summary>
        /// The presentation is passed as a delegate and called only when Parent is read, so it can
        /// be built after the slide or around it.
        /// </summary>
        private static Slide NewSlide(Func<Presentation> pres, int id, Shape[] shapes, Effect[] effects)
        {
            var timeLine = OfficeFake.Create<TimeLine>(new { MainSequence = OfficeFake.Items<Sequence>(effects) });
            return OfficeFake.Create<Slide>(f =>
            {
                f.Values["SlideID"] = id;
                f.Values["Shapes"] = OfficeFake.Items<Shapes>(shapes);
                f.Values["TimeLine"] = timeLine;
                // Evaluated on each call, so the current presentation is returned even if the
                // variable is assigned later.
                f.Calls["get_Parent"] = a => pres();
            });
        }

        [Fact]
        public void RebackKeepsNamesAndColoursOfEffectsStillOnTheSlide()
        {
            Shape s1 = NewShape(1), s2 = NewShape(2), s3 = NewShape(3);
            Presentation pres = OfficeFake.Create<Presentation>(new { FullName = "/decks/Deck.pptx" });
            var cache = new XSequenceCache();
            // ForceReback builds the sequence from the slide's main sequence, here effects on
            // shapes 1 and 2.
            var seq = TimelineCore.ForceReback(cache, NewSlide(() => pres, 256, new[] { s1, s2, s3 },
                new[] { Fly(s1, 0, 1, 1), Fly(s2, 1, 1, 2) }), new XSequence());
            seq.Nodes[0].DisplayName = "Title in";
            // User edits that live only in the sequence, not in PowerPoint.
            seq.Nodes[0].Color = new Color(200, 0, 0);

            // The user deleted the second effect and added one on shape 3 in PowerPoint.
            var rebuilt = TimelineCore.Reback(cache, NewSlide(() => pres, 256, new[] { s1, s2, s3 },
                new[] { Fly(s1, 0, 2, 1), Fly(s3, 2, 1, 2) }), seq);

            // Only the effects now on the slide remain, in the slide's order.
            Assert.Equal(new[] { 1, 3 }, rebuilt.Nodes.Cast<XEffect>().Select(e => e.ShapeID));
            // The effect on shape 1 is matched to the old node, so the user's name and colour
            // survive.
            Assert.Equal(("Title in", new Color(200, 0, 0)), (rebuilt.Nodes[0].DisplayName, rebuilt.Nodes[0].Color));
            // Its timing is taken from the slide again: start 0 plus the new duration 2.
            Assert.Equal(2, ((XEffect)rebuilt.Nodes[0]).TimeRangeData.End);
            // A new effect takes PowerPoint's name, with the full-width colon turned into a plain
            // one.
            Assert.Equal("Fly:Shape 3", rebuilt.Nodes[1].DisplayName);
        }

        [Fact]
        public void CopiedShapesGetBackTheSourceOrderAndGroup()
        {
            var slides = new List<Slide>();
            // Slides are enumerated and looked up by id from the live list, so slides added later
            // are found.
            var pres = OfficeFake.Create<Presentation>(f =>
            {
                f.Values["FullName"] = "/decks/Deck.pptx";
                f.Values["Slides"] = OfficeFake.Create<Slides>(s =>
                {
                    s.Calls["GetEnumerator"] = a => slides.GetEnumerator();
                    s.Calls["FindBySlideID"] = a => slides.First(x => x.SlideID == (int)a[0]);
                });
            });
            // Shape 4 has no effect but holds a tag that saving is expected to clear, next to an
            // unrelated tag.
            var stale = new List<KeyValuePair<string, string>> { new("ESE00009", "{}"), new("OTHER", "kept") };
            Shape s1 = NewShape(1), s2 = NewShape(2), s3 = NewShape(3), s4 = NewShape(4, stale);
            var source = NewSlide(() => pres, 256, new[] { s1, s2, s3, s4 },
                new[] { Fly(s1, 0, 1, 1), Fly(s2, 1, 1, 2), Fly(s3, 1, 1, 3) });
            slides.Add(source);

            var cache = new XSequenceCache();
            var seq = TimelineCore.ForceReback(cache, source, new XSequence());
            // UIDs are numbered 1, 2, 3 in effect order.
            Assert.Equal(new[] { 1, 2, 3 }, seq.Nodes.Select(n => n.UID));
            var pair = new XGroup { UID = 4, Name = "pair", DisplayName = "Pair", Color = new Color(10, 20, 30) };
            pair.Children.AddRange(seq.Nodes.Skip(1).Cast<XEffect>());
            // Regroups by hand: effect 1 alone, then a named, coloured group holding effects 2 and
            // 3.
            seq.Nodes = new List<XNode> { seq.Nodes[0], pair };
            // Refreshes the nodes' indexes after the manual regrouping.
            seq.UpdateIndex();

            var wasVsto = Initializer.IsVSTOProject;
            // SaveToShapes runs with the static IsVSTOProject flag set; the finally block restores
            // it so other tests see the previous value.
            Initializer.IsVSTOProject = true;
            try
            {
                TimelineCore.SaveToShapes(source, seq);
            }
            finally
            {
                Initializer.IsVSTOProject = wasVsto;
            }
            TimelineCore.SaveTimeline(cache, source, seq);
            // After saving, the ESE00009 entry is gone from shape 4 and the OTHER tag remains.
            Assert.Equal(new[] { "OTHER" }, stale.Select(t => t.Key));

            // Copy the shapes (new ids, same tags); PowerPoint lists the pasted effects in its own order.
            Shape c1 = NewShape(11, FakeTags.ListOf(s1.Tags)), c2 = NewShape(12, FakeTags.ListOf(s2.Tags)), c3 = NewShape(13, FakeTags.ListOf(s3.Tags));
            var copy = NewSlide(() => pres, 257, new[] { c1, c2, c3 },
                new[] { Fly(c3, 1, 1, 1), Fly(c1, 0, 1, 2), Fly(c2, 1, 1, 3) });
            slides.Add(copy);

            // Starts from an empty sequence, so everything must come from the tags and the cached
            // source timeline.
            var rebuilt = TimelineCore.Reback(cache, copy, new XSequence());

            Assert.Equal(2, rebuilt.Nodes.Count);
            var first = Assert.IsType<XEffect>(rebuilt.Nodes[0]);
            Assert.Equal(11, first.ShapeID);
            // OriginIndex is the effect's index on the new slide, and c1 was second.
            Assert.Equal(2, first.OriginIndex);
            var group = Assert.IsType<XGroup>(rebuilt.Nodes[1]);
            Assert.Equal("Pair", group.DisplayName);
            // The group's display name and colour come back from the source timeline.
            Assert.Equal(new Color(10, 20, 30), group.Color);
            Assert.Equal(new[] { 12, 13 }, group.Children.Select(c => c.ShapeID));
            // c2 and c3 were third and first on the new slide.
            Assert.Equal(new[] { 3, 1 }, group.Children.Select(c => c.OriginIndex));
            // UIDs are renumbered in tree order: the single effect, the group, then its children.
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { first.UID, group.UID, group.Children[0].UID, group.Children[1].UID });
        }

        private static CustomerData NewCustomerData(List<CustomXMLPart> parts)
        {
            return OfficeFake.Create<CustomerData>(f =>
            {
                // Enumerates a snapshot, so Delete can remove parts during a loop; a List
                // enumerator throws when its list changes.
                f.Calls["GetEnumerator"] = a => parts.ToList().GetEnumerator();
                f.Calls["Add"] = a =>
                {
                    string xml = null;
                    // Declared first so the Delete handler below can refer to the part it belongs
                    // to.
                    CustomXMLPart part = null;
                    part = OfficeFake.Create<CustomXMLPart>(p =>
                    {
                        // Each part gets a fresh braced GUID as its id.
                        p.Values["Id"] = "{" + Guid.NewGuid() + "}";
                        p.Calls["get_XML"] = x => xml;
                        p.Calls["LoadXML"] = x => { xml = (string)x[0]; return true; };
                        // Null until XML is loaded; after that, a node carrying the root element's
                        // local name.
                        p.Calls["get_DocumentElement"] = x => xml == null ? null
                            : OfficeFake.Create<CustomXMLNode>(new { BaseName = System.Xml.Linq.XDocument.Parse(xml).Root.Name.LocalName });
                        p.Calls["Delete"] = x => parts.Remove(part);
                    });
                    parts.Add(part);
                    return part;
                };
            });
        }

        [Fact]
        public void CachedSequenceIsFlushedToTheSlideAndReadBack()
        {
            var parts = new List<CustomXMLPart>();
            var slide = OfficeFake.Create<Slide>(new { SlideID = 256, CustomerData = NewCustomerData(parts) });
            var pres = OfficeFake.Create<Presentation>(f =>
            {
                f.Values["FullName"] = "/decks/Deck.pptx";
                // Only slide 256 can be found; any other id throws ArgumentException.
                f.Values["Slides"] = OfficeFake.Create<Slides>(s => s.Calls["FindBySlideID"] = a => (int)a[0] == 256 ? slide : throw new ArgumentException());
            });
            var seq = new XSequence();
            seq.Nodes.Add(new XEffect(0.5, 2) { UID = 1, ShapeID = 7, DisplayName = "Fly" });
            seq.Nodes.Add(new XGroup { UID = 2, Name = "pair", Children = { new XEffect { UID = 3 }, new XEffect { UID = 4 } } });

            var cache = new XSequenceCache();
            cache.Update(pres, 256, seq);
            cache.FlushCache(pres);
            cache.Update(pres, 256, seq);
            // Updating and flushing twice must leave one part, not two.
            cache.FlushCache(pres);

            Assert.Single(parts);
            // Get returns a new sequence, not the object given to Update, with the same content.
            var back = cache.Get(pres, 256);
            Assert.NotSame(seq, back);
            Assert.Equal(256, back.SlideID);
            var effect = Assert.IsType<XEffect>(back.Nodes[0]);
            Assert.Equal((7, "Fly", 0.5, 2.0), (effect.ShapeID, effect.DisplayName, effect.TimeRangeData.Start, effect.TimeRangeData.End));
            Assert.Equal(new[] { 3, 4 }, Assert.IsType<XGroup>(back.Nodes[1]).Children.Select(c => c.UID));
        }

        [Fact]
        public void TimeMarkersAreKeptInSlideTags()
        {
            var tags = FakeTags.Create();
            var slide = OfficeFake.Create<Slide>(new { Tags = tags });
            // A slide without markers yields an empty list.
            Assert.Empty(TagResolver.GetTag(slide));

            // The content holds a semicolon and a backslash, which must survive the round trip.
            TagResolver.SaveTag(slide, new[] { new Tag { Tick = 1.5, Content = @"intro; c:\" }, new Tag { Tick = 4, Content = "end" } });

            var markers = TagResolver.GetTag(slide).ToList();
            Assert.Equal(new[] { 1.5, 4 }, markers.Select(m => m.Tick));
            Assert.Equal(new[] { @"intro; c:\", "end" }, markers.Select(m => m.Content));
        }

        [Fact]
        public void TimeMarkersReadBackUnderACommaDecimalCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes 1.5 as "1,5"; the saved tick must still read back as 1.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var slide = OfficeFake.Create<Slide>(new { Tags = FakeTags.Create() });
                TagResolver.SaveTag(slide, new[] { new Tag { Tick = 1.5, Content = "intro" } });
                Assert.Equal(1.5, Assert.Single(TagResolver.GetTag(slide)).Tick);
            }
            finally
            {
                // CurrentCulture is restored so other tests run under their usual culture.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
