/*
 * Builds fake PowerPoint slides and effects and checks the SRT text that SrtHelper.ExportSrtFile
 * writes for them. Each slide becomes one numbered cue, and the cues run back to back from zero. A
 * cue spans the slide's transition, its animation time and five more seconds. The fakes set just
 * the slide number, the transition and the main-sequence timing fields, and the output goes to a
 * unique temp path that is deleted afterwards.
 */
extern alias Desktop;
using System;
using System.IO;
using Desktop::IxtaVan.Desktop.Helper;
using IxtaVan.Tests.Core;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Xunit;

namespace IxtaVan.Tests.Desktop
{
    public class SrtExportTests
    {
        /// <summary>
        /// Wraps the timing values in a fake Effect; autoReverse maps to msoTrue or msoFalse, and
        /// repeat defaults to 1 so a plain effect plays once.
        /// </summary>
        static Effect Effect(MsoAnimTriggerType trigger, float delay, float duration, bool autoReverse = false, int repeat = 1)
        {
            return Fake.Of<Effect>(new
            {
                Timing = Fake.Of<Timing>(new
                {
                    TriggerType = trigger,
                    TriggerDelayTime = delay,
                    Duration = duration,
                    AutoReverse = autoReverse ? MsoTriState.msoTrue : MsoTriState.msoFalse,
                    RepeatCount = repeat,
                }),
            });
        }

        /// <summary>
        /// A positive transition gives the slide an entry effect other than ppEffectNone and zero
        /// gives ppEffectNone, so a slide built with 0 adds no transition time; the effects become
        /// the slide's main sequence.
        /// </summary>
        static Slide Slide(int number, float transition, params Effect[] effects)
        {
            return Fake.Of<Slide>(new
            {
                SlideNumber = number,
                SlideShowTransition = Fake.Of<SlideShowTransition>(new
                {
                    EntryEffect = transition > 0 ? (PpEntryEffect)3844 : PpEntryEffect.ppEffectNone,
                    Duration = transition,
                }),
                TimeLine = Fake.Of<TimeLine>(new { MainSequence = Fake.Of<Sequence>(null, effects) }),
            });
        }

        [Fact]
        public void OneCuePerSlideLastsItsAnimationsPlusFiveSeconds()
        {
            // Click group: the first effect runs 0 to 1 s and the with-previous one starts 0.5 s
            // in for 2 s, ending at 2.5 s; the after-previous effect then plays 1 s forward and 1
            // s back, twice, for 4 s, so 2 + 2.5 + 4 + 5 = 13.5.
            var first = Slide(1, 2f,
                Effect(MsoAnimTriggerType.msoAnimTriggerOnPageClick, 0f, 1f),
                Effect(MsoAnimTriggerType.msoAnimTriggerWithPrevious, 0.5f, 2f),
                Effect(MsoAnimTriggerType.msoAnimTriggerAfterPrevious, 0f, 1f, autoReverse: true, repeat: 2));
            // No transition and no effects, so its cue is only the five seconds, 13.5 to 18.5.
            var second = Slide(2, 0f);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".srt");
            try
            {
                // 2 s transition + 2.5 s (click group) + 4 s (reversed, twice) + 5 s.
                SrtHelper.ExportSrtFile(new[] { first, second }, path);
                // Cues use CRLF line ends, a comma before the milliseconds and a blank line after
                // each; the second cue starts exactly where the first ends.
                Assert.Equal(
                    "1\r\n00:00:00,000 --> 00:00:13,500\r\n幻灯片 1\r\n\r\n" +
                    "2\r\n00:00:13,500 --> 00:00:18,500\r\n幻灯片 2\r\n\r\n",
                    File.ReadAllText(path));
            }
            finally
            {
                // Runs even when an assertion fails, so no temp file is left behind.
                File.Delete(path);
            }
        }
    }
}
