/*
 * Checks how recorded PowerPoint animation effects become the animation model, and the three ways
 * that model is used: as VBA text, as a preview at a given time, and as XML that parses back.
 * RecordedEffect builds one custom effect from faked interop objects: a motion behaviour and an
 * opacity behaviour with two key points. Every test except the preview test starts from it, so
 * changing its values means changing the expected lines.
 */
using IxtaVan.Core.Animation;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;
using P = Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Tests.Core
{
    public class EffectModelTests
    {
        /// <summary>
        /// The motion path, the 0.25 delay and the key point values set here are the exact strings
        /// the VBA and XML tests look for.
        /// </summary>
        private static P.Effect RecordedEffect()
        {
            var motion = Fake.Of<AnimationBehavior>(new
            {
                Type = MsoAnimType.msoAnimTypeMotion,
                Timing = Fake.Of<P.Timing>(new { Duration = 1f, Speed = 1f }),
                MotionEffect = Fake.Of<MotionEffect>(new { Path = "M 0 0 L 0.5 0 E" }),
            });
            var points = new[]
            {
                Fake.Of<AnimationPoint>(new { Time = 0f, Value = (object)"0", Formula = "$" }),
                Fake.Of<AnimationPoint>(new { Time = 1f, Value = (object)"1", Formula = "$" }),
            };
            var fade = Fake.Of<AnimationBehavior>(new
            {
                Type = MsoAnimType.msoAnimTypeProperty,
                Timing = Fake.Of<P.Timing>(new { Duration = 0.5f, TriggerDelayTime = 0.25f, Speed = 1f }),
                PropertyEffect = Fake.Of<PropertyEffect>(new { Property = MsoAnimProperty.msoAnimOpacity, Points = Fake.Of<AnimationPoints>(items: points) }),
            });
            return Fake.Of<P.Effect>(new
            {
                EffectType = MsoAnimEffect.msoAnimEffectCustom,
                Exit = MsoTriState.msoFalse,
                Timing = Fake.Of<P.Timing>(new { Duration = 2f, Speed = 1f, RewindAtEnd = MsoTriState.msoTrue }),
                EffectInformation = Fake.Of<P.EffectInformation>(new { TextUnitEffect = MsoAnimTextUnitEffect.msoAnimTextUnitEffectByCharacter }),
                Behaviors = Fake.Of<AnimationBehaviors>(items: new[] { motion, fade }),
            });
        }

        [Fact]
        public void RecordsBehavioursAndWritesThemAsVba()
        {
            // Record is given one effect here, and its result goes straight to WriteWrapper under
            // the name "Fly".
            var info = IxtaVan.Core.Animation.EffectInformation.Record(new[] { RecordedEffect() });
            var writer = new StringWriter();

            VBAWritter.WriteWrapper(writer, info, "Fly");

            // A custom effect that starts with a motion is stored as the five-point-star path.
            var lines = writer.ToString().Split('\n').Select(l => l.TrimEnd()).ToList();
            // The wrapper's first line takes its name from the "Fly" argument. A separate
            // CreateFlyCore routine is then called with the shape.
            Assert.Equal("Public Sub CreateFly()", lines[0]);
            Assert.Contains("        CreateFlyCore shp", lines);
            Assert.Contains("    Set eff = seqc.AddEffect(shp, msoAnimEffectPath5PointStar, msoAnimateLevelNone, msoAnimTriggerAfterPrevious)", lines);
            Assert.Contains("    eff.Timing.Duration = 2", lines);
            Assert.Contains("    Set bhv = eff.Behaviors.Add(msoAnimTypeMotion)", lines);
            Assert.Contains("    bhv.MotionEffect.Path = \"M 0 0 L 0.5 0 E\"", lines);
            Assert.Contains("    Set bhv = eff.Behaviors.Add(msoAnimTypeProperty)", lines);
            Assert.Contains("    bhv.Timing.TriggerDelayTime = 0.25", lines);
            Assert.Contains("    bhv.PropertyEffect.Property = msoAnimOpacity", lines);
            Assert.Contains("    pt.Time = 1: pt.Value = \"1\": pt.Formula = \"$\"", lines);
            Assert.Contains("    seqc.ConvertToTextUnitEffect eff, msoAnimTextUnitEffectByCharacter", lines);
            Assert.Contains("    eff.Timing.RewindAtEnd = msoTrue", lines);
            // Only the last non-empty line is compared, because the text may end with a newline
            // that leaves an empty entry after the split.
            Assert.Equal("End Function", lines.Last(l => l.Length > 0));
        }

        [Fact]
        public void WritesVbaNumbersWithADotUnderACommaCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // German culture uses a comma as the decimal separator, so this shows the writer
            // formats 0.25 independently of the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var writer = new StringWriter();
                VBAWritter.WriteWrapper(writer, IxtaVan.Core.Animation.EffectInformation.Record(new[] { RecordedEffect() }), "Fly");

                Assert.Contains("    bhv.Timing.TriggerDelayTime = 0.25", writer.ToString().Split('\n').Select(l => l.TrimEnd()));
            }
            finally
            {
                // The culture is restored in finally so a failed assertion cannot leave de-DE set
                // for later tests on this thread.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void KeyPointPreviewFollowsTheSegmentHoldingTheTime()
        {
            var fade = new PropertyBehaviorInformation
            {
                Property = (int)MsoAnimProperty.msoAnimOpacity,
                KeyPoints = new() { new(0, "0", "$"), new(0.3, "1", "$"), new(1, "0", "$") },
            };
            fade.Timing.Duration = 1;
            var state = new ObjectState();

            // Duration is 1, so time 0.2 falls between the key points at 0 and 0.3. The expected
            // 2/3 is 0.2/0.3 of the way from "0" to "1".
            fade.ToPreview(state, 0.2f);
            Assert.Equal(2 / 3.0, state.Opacity, 3);
            // Time 0.65 lies in the 0.3 to 1 segment, (0.65 - 0.3) / 0.7 = 0.5 of the way from 1
            // down to 0, giving 0.5.
            fade.ToPreview(state, 0.65f);
            Assert.Equal(0.5, state.Opacity, 3);
            // A time past the duration is expected to give the last key point's value, 0.
            fade.ToPreview(state, 2f);
            Assert.Equal(0, state.Opacity, 3);

            // Without key points the behaviour still copies, and visibility takes a number.
            var show = new PropertyBehaviorInformation { Property = (int)MsoAnimProperty.msoAnimVisibility, From = 0.0, To = 1.0 };
            show.Timing.Duration = 1;
            var copy = Assert.IsType<PropertyBehaviorInformation>(show.Clone());
            copy.ToPreview(state, 1f);
            Assert.True(state.Visibility);
        }

        [Fact]
        public void XmlRoundTripKeepsTheModel()
        {
            // Two recorded effects are expected to come back as a GroupEffectInformation, which
            // Parse must reproduce.
            var group = IxtaVan.Core.Animation.EffectInformation.Record(new[] { RecordedEffect(), RecordedEffect() });
            var xml = group.ToString();

            var parsed = Assert.IsType<GroupEffectInformation>(IxtaVan.Core.Animation.EffectInformation.Parse(xml));

            // Comparing the parsed model's XML with the original text covers every serialised
            // field. The checks that follow confirm that specific values survive parsing, not just
            // the text.
            Assert.Equal(xml, parsed.ToString());
            var first = Assert.IsType<ArtificialEffectInformation>(parsed.EffectInformationList[0]);
            Assert.Equal(2, first.Timing.Duration);
            Assert.Equal((int)MsoAnimTextUnitEffect.msoAnimTextUnitEffectByCharacter, first.TextUnitEffect);
            Assert.Equal("M 0 0 L 0.5 0 E", Assert.IsType<MotionBehaviorInformation>(first.BehaviorInformationList[0]).Path);
            var fade = Assert.IsType<PropertyBehaviorInformation>(first.BehaviorInformationList[1]);
            Assert.Equal((int)MsoAnimProperty.msoAnimOpacity, fade.Property);
            Assert.Equal("1", fade.KeyPoints[1].Value);
        }
    }
}
