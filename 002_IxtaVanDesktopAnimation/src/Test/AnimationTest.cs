/*
 * Test routine that records the effects of every animated shape on every slide, duplicates each
 * shape and replays the recorded animation onto the copy.
 */
using System.Linq;
using Microsoft.Office.Interop.PowerPoint;
using app = IxtaVan.Core.Visitor;
using IxtaVan.Core.Animation;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Core.Model;

namespace IxtaVan.Desktop.Animation.Test
{
    public class AnimationTest
    {
        public void StartTest(Presentation pres)
        {
            foreach (var item in pres.Slides.OfType<Slide>())
            {
                var seqc = item.TimeLine.MainSequence;
                var mlq = app.GetEffectsPairs(seqc.OfType<Effect>());
                foreach (var it in mlq)
                {
                    CloneShapeFromShapeEffectPair(seqc, it);
                }
            }
        }


        public void CloneShapeFromShapeEffectPair(Sequence seqc, ShapeEffectsPair pair)
        {
            // The effects are recorded from the original shape before it is duplicated.
            IxtaVan.Core.Animation.EffectInformation eInfo = Core.Animation.Recorder.Record(pair.Effects);
            var cls = pair.Shape.Duplicate().OfType<Shape>().FirstOrDefault();
            // The copy's effects are cleared before Apply so that it ends up with only the
            // replayed animation.
            app.ClearEffectsOnShape(seqc, cls);
            eInfo.Apply(seqc, cls);
        }


    }
}
