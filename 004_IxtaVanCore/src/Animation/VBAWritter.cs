/*
 * Generates VBA macro text that rebuilds a described animation on PowerPoint shapes. WriteWrapper
 * is the entry point: it writes a public Sub that walks the current shape selection and calls a
 * Create{name}Core function, and then WriteEntry writes that function and dispatches on the kind
 * of effect description. Each effect writer emits an AddEffect call on the slide's main sequence
 * and copies the effect timing. It then adds or reshapes behaviors, through WriteBehaviorOnEffect
 * where needed. Everything is appended to one TextWriter in call order, and all writers rely on
 * the VBA variable names declared once in the function header.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using C = Microsoft.Office.Core.MsoTriState;
using PPT = Microsoft.Office.Interop.PowerPoint;


namespace IxtaVan.Core.Animation
{
    /// <summary>
    /// Holds no state; every method writes straight to the given writer, so the macro text appears
    /// exactly in the order the methods are called.
    /// </summary>
    public static class VBAWritter
    {
        /// <summary>
        /// Writes the selection loop followed by the per-shape function; name is pasted into both
        /// VBA identifiers unchanged, so it must form a valid VBA name and must be the same in both
        /// places.
        /// </summary>
        public static void WriteWrapper(TextWriter writter, EffectInformation effectInformation, string name)
        {
            // The generated Sub exits silently unless shapes are selected, and it prefers
            // ChildShapeRange so that shapes picked inside a group get the animation rather than
            // the group itself.
            writter.WriteLine($@"Public Sub Create{name}()
    Dim sel As Selection: Set sel = Application.ActiveWindow.Selection
    
    If sel.Type <> ppSelectionShapes Then
        Exit Sub
    End If
    
    Dim shprange As ShapeRange
    
    If sel.HasChildShapeRange Then
        Set shprange = sel.ChildShapeRange
    Else
        Set shprange = sel.ShapeRange
    End If
    
    Dim shp As Shape
        
    For Each shp In shprange
    
        Create{name}Core shp
        
    Next
    
End Sub");
            // The Sub calls Create{name}Core by name, so the function must be written with the
            // same name argument. Numbers are written as VBA reads them, with a dot.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                WriteEntry(writter, effectInformation, name);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        private static void WriteEntry(TextWriter writter, EffectInformation effectInformation, string name)
        {
            // Declares every VBA variable the effect writers use (sld, seqc, eff, bhv, pt,
            // originCount, scaleCount, count, i); the writers below emit bare references to these
            // names and never declare their own.
            writter.WriteLine($@"Public Function Create{name}Core(shp As Shape)
    Dim sld As Slide: Set sld = shp.Parent
    Dim seqc As Sequence: Set seqc = sld.TimeLine.MainSequence
    Dim eff As Effect, bhv As AnimationBehavior, pt As AnimationPoint, originCount As Integer, scaleCount As Integer, count As Integer, i As Integer");
            writter.WriteLine();
            // The type checks run in this order and the first match wins, so a description
            // matching several types takes the earliest branch. A null or unrecognised description
            // matches none, and the function is written with an empty body.
            if (effectInformation is ArtificialEffectInformation)
            {
                WriteArtificialAnimationOnShapeCore(writter, effectInformation as ArtificialEffectInformation);
            }
            else if (effectInformation is ScaleModifiedEffectInformation)
            {
                WriteScaleModifiedAnimationOnShapeCore(writter, effectInformation as ScaleModifiedEffectInformation);
            }
            else if (effectInformation is NativeEffectInformation)
            {
                WriteNativeAnimationOnShapeCore(writter, effectInformation as NativeEffectInformation);
            }
            else if (effectInformation is GroupEffectInformation)
            {
                WriteGroupAnimationOnShapeCore(writter, effectInformation as GroupEffectInformation);
            }
            // Closes the function on every path, including when no branch matched.
            writter.WriteLine("End Function");
        }

        /// <summary>
        /// Flattens nested groups by recursion. Each member emits its own AddEffect with
        /// msoAnimTriggerAfterPrevious, so the members play one after another in list order.
        /// </summary>
        private static void WriteGroupAnimationOnShapeCore(TextWriter writter, GroupEffectInformation effectInformation)
        {
            foreach (var t in effectInformation.EffectInformationList)
            {
                if (t is ArtificialEffectInformation)
                {
                    WriteArtificialAnimationOnShapeCore(writter, t as ArtificialEffectInformation);
                }
                else if (t is ScaleModifiedEffectInformation)
                {
                    WriteScaleModifiedAnimationOnShapeCore(writter, t as ScaleModifiedEffectInformation);
                }
                else if (t is NativeEffectInformation)
                {
                    WriteNativeAnimationOnShapeCore(writter, t as NativeEffectInformation);
                }
                else if (t is GroupEffectInformation)
                {
                    WriteGroupAnimationOnShapeCore(writter, t as GroupEffectInformation);
                }
            }
        }

        private static void WriteNativeAnimationOnShapeCore(TextWriter writter, NativeEffectInformation effectInformation)
        {
            writter.WriteLine("    ' Effect");
            // Interpolating the enum writes its member name, which the macro reads as the built-in
            // VBA constant; every effect is appended to the main sequence and starts after the
            // previous one.
            writter.WriteLine($"    Set eff = seqc.AddEffect(shp, {effectInformation.AnimEffect}, msoAnimateLevelNone, msoAnimTriggerAfterPrevious)");
            // Exit is written only for types that report CanExit; otherwise the property keeps
            // whatever value AddEffect gave it.
            if (effectInformation.NativeType.CanExit())
            {
                // Casting to MsoTriState makes the interpolation print a constant name such as
                // msoTrue instead of a raw number.
                writter.WriteLine($"    eff.Exit = {(C)effectInformation.NativeType.IsExit}");
            }
            writter.WriteLine($"    eff.Timing.Duration = {effectInformation.Timing.Duration}");
            writter.WriteLine($"    eff.Timing.TriggerDelayTime = {effectInformation.Timing.Delay}");
            writter.WriteLine($"    eff.Timing.RepeatCount = {effectInformation.Timing.Repeat}");
            writter.WriteLine($"    eff.Timing.SmoothStart = {(C)effectInformation.Timing.SmoothStart}");
            writter.WriteLine($"    eff.Timing.SmoothEnd = {(C)effectInformation.Timing.SmoothEnd}");
            writter.WriteLine($"    eff.Timing.BounceEnd = {(C)effectInformation.Timing.BounceEnd}");
            writter.WriteLine($"    eff.Timing.Accelerate = {effectInformation.Timing.Accelerate}");
            writter.WriteLine($"    eff.Timing.Decelerate = {effectInformation.Timing.Decelerate}");
            writter.WriteLine($"    eff.Timing.BounceEndIntensity = {effectInformation.Timing.BounceEndIntensity}");
            writter.WriteLine($"    eff.Timing.AutoReverse = {(C)effectInformation.Timing.AutoReverse}");

            // Only these two preset effects take arguments. Spin reads Arguments[0] as the
            // rotation amount, and GrowShrink reads Arguments[0] and Arguments[1] as the X and Y
            // scale, all applied to the effect's first built-in behavior.
            if (effectInformation.AnimEffect == PPT.MsoAnimEffect.msoAnimEffectSpin)
            {
                writter.WriteLine("    eff.Behaviors(1).RotationEffect.By = " + effectInformation.Arguments[0]);
            }
            else if (effectInformation.AnimEffect == PPT.MsoAnimEffect.msoAnimEffectGrowShrink)
            {
                writter.WriteLine("    eff.Behaviors(1).ScaleEffect.ByX = " + effectInformation.Arguments[0]);
                writter.WriteLine("    eff.Behaviors(1).ScaleEffect.ByY = " + effectInformation.Arguments[1]);
            }

            // Text-unit conversion, speed and rewind are written after all other settings, and the
            // other two writers use the same order.
            writter.WriteLine($"    seqc.ConvertToTextUnitEffect eff, {(PPT.MsoAnimTextUnitEffect)effectInformation.TextUnitEffect} ");
            writter.WriteLine($"    eff.Timing.Speed = {effectInformation.Timing.Speed}");
            // Maps the bool to -1 or 0, the MsoTriState values for true and false, so the macro
            // receives msoTrue or msoFalse.
            writter.WriteLine("    eff.Timing.RewindAtEnd = {0}", (C)(effectInformation.Timing.Rewind ? -1 : 0));
        }

        /// <summary>
        /// Reuses the scale behaviors of a preset effect instead of creating new ones. It trims the
        /// preset down to exactly as many scale behaviors as the description lists, and adds any
        /// other behaviors as new ones.
        /// </summary>
        private static void WriteScaleModifiedAnimationOnShapeCore(TextWriter writter, ScaleModifiedEffectInformation effectInformation)
        {
            writter.WriteLine("    ' Effect");
            WriteScalePrototypeEffect(writter, effectInformation);
            // scaleCount is fixed when the text is written: it is the number of scale entries in
            // the description. originCount is then re-read at run time, after the prototype step
            // has left only scale behaviors.
            writter.WriteLine($"    scaleCount = {effectInformation.BehaviorInformationList.OfType<ScaleBehaviorInformation>().Count()}");
            writter.WriteLine("    originCount = eff.Behaviors.Count");
            // When the preset has fewer scale behaviors than needed, the macro shows a message and
            // leaves the function, and the effect stays in the sequence with only its scale
            // behaviors.
            writter.WriteLine(@"    If originCount < scaleCount Then
        MsgBox ""无法在现有的伸缩行为上添加新的动画。""
        Exit Function
    End If");
            // Deletes the surplus from the front by always removing index 1, because indexes shift
            // after each delete; for example, 3 preset scale behaviors and 2 described ones give
            // count = 1, and one deletion leaves 2.
            writter.WriteLine(@"    count = originCount - scaleCount
    For i = 1 To count
        eff.Behaviors(1).Delete
    Next");
            if (effectInformation.NativeType.CanExit())
            {
                writter.WriteLine($"    eff.Exit = {(C)effectInformation.NativeType.IsExit}");
            }
            writter.WriteLine($"    eff.Timing.Duration = {effectInformation.Timing.Duration}");
            writter.WriteLine($"    eff.Timing.TriggerDelayTime = {effectInformation.Timing.Delay}");
            writter.WriteLine($"    eff.Timing.RepeatCount = {effectInformation.Timing.Repeat}");
            writter.WriteLine($"    eff.Timing.SmoothStart = {(C)effectInformation.Timing.SmoothStart}");
            writter.WriteLine($"    eff.Timing.SmoothEnd = {(C)effectInformation.Timing.SmoothEnd}");
            writter.WriteLine($"    eff.Timing.BounceEnd = {(C)effectInformation.Timing.BounceEnd}");
            writter.WriteLine($"    eff.Timing.Accelerate = {effectInformation.Timing.Accelerate}");
            writter.WriteLine($"    eff.Timing.Decelerate = {effectInformation.Timing.Decelerate}");
            writter.WriteLine($"    eff.Timing.BounceEndIntensity = {effectInformation.Timing.BounceEndIntensity}");
            writter.WriteLine($"    eff.Timing.AutoReverse = {(C)effectInformation.Timing.AutoReverse}");

            // Snapshot of the scale entries in list order, used to map each one to a retained
            // preset behavior by position.
            var scaleBehaviorInformations = effectInformation.BehaviorInformationList.OfType<ScaleBehaviorInformation>().ToList();
            foreach (var behav in effectInformation.BehaviorInformationList)
            {
                if (!(behav is ScaleBehaviorInformation))
                {
                    // Non-scale entries become newly added behaviors and keep their position in
                    // the list relative to the scale entries only in the order they are written.
                    WriteBehaviorOnEffect(writter, behav);
                    writter.WriteLine();
                    continue;
                }
                var scale = (ScaleBehaviorInformation)behav;
                // The first scale entry maps to Behaviors(1), the second to Behaviors(2), and so
                // on. IndexOf finds the first equal entry, so a repeated entry maps to the earlier
                // position.
                var index = scaleBehaviorInformations.IndexOf(scale) + 1;
                writter.WriteLine($"    set bhv = eff.Behaviors({index})");
                // ByX and ByY must have values here, because reading .Value of an empty nullable
                // throws; scale entries on this path set only By and three timing fields.
                writter.WriteLine($"    bhv.ScaleEffect.ByX = {scale.ByX.Value}");
                writter.WriteLine($"    bhv.ScaleEffect.ByY = {scale.ByY.Value}");
                writter.WriteLine($"    bhv.Timing.Duration = {behav.Timing.Duration}");
                writter.WriteLine($"    bhv.Timing.TriggerDelayTime = {behav.Timing.Delay}");
                writter.WriteLine($"    bhv.Timing.Speed = {behav.Timing.Speed}");
            }
            writter.WriteLine($"    seqc.ConvertToTextUnitEffect eff, {(PPT.MsoAnimTextUnitEffect)effectInformation.TextUnitEffect} ");
            writter.WriteLine($"    eff.Timing.Speed = {effectInformation.Timing.Speed}");
            writter.WriteLine("    eff.Timing.RewindAtEnd = {0}", (C)(effectInformation.Timing.Rewind ? -1 : 0));
        }

        /// <summary>
        /// Adds the preset effect named by EffectTypeId and strips every behavior that is not a
        /// scale behavior, leaving the scale ones the caller will adjust.
        /// </summary>
        private static void WriteScalePrototypeEffect(TextWriter writter, ScaleModifiedEffectInformation effectInformation)
        {
            var type = effectInformation.NativeType.EffectTypeId;

            writter.WriteLine($"    Set eff = seqc.AddEffect(shp, {(PPT.MsoAnimEffect)type}, msoAnimateLevelNone, msoAnimTriggerAfterPrevious)");
            writter.WriteLine("    originCount = eff.Behaviors.Count");
            // Walks backwards so that deleting behavior i does not shift the indexes still to be
            // visited.
            writter.WriteLine(@"    For i = originCount To 1 Step -1
        Set bhv = eff.Behaviors(i)
        If bhv.Type <> msoAnimTypeScale Then
            eff.Behaviors(i).Delete
        End If
    Next");
        }

        /// <summary>
        /// Builds an effect from described behaviors alone. The preset effect supplies only the
        /// effect type and exit state, and its own behaviors are removed at the end.
        /// </summary>
        private static void WriteArtificialAnimationOnShapeCore(TextWriter writter, ArtificialEffectInformation effectInformation)
        {
            writter.WriteLine("    ' Effect");
            writter.WriteLine($"    Set eff = seqc.AddEffect(shp, {(PPT.MsoAnimEffect)effectInformation.NativeType.EffectTypeId}, msoAnimateLevelNone, msoAnimTriggerAfterPrevious)");
            // Records how many built-in behaviors the preset had before any custom ones are added;
            // the loop at the end deletes that many.
            writter.WriteLine("    originCount = eff.Behaviors.Count");
            if (effectInformation.NativeType.CanExit())
            {
                writter.WriteLine($"    eff.Exit = {(C)effectInformation.NativeType.IsExit}");
            }
            writter.WriteLine($"    eff.Timing.Duration = {effectInformation.Timing.Duration}");
            writter.WriteLine($"    eff.Timing.TriggerDelayTime = {effectInformation.Timing.Delay}");
            writter.WriteLine($"    eff.Timing.RepeatCount = {effectInformation.Timing.Repeat}");
            writter.WriteLine($"    eff.Timing.SmoothStart = {(C)effectInformation.Timing.SmoothStart}");
            writter.WriteLine($"    eff.Timing.SmoothEnd = {(C)effectInformation.Timing.SmoothEnd}");
            writter.WriteLine($"    eff.Timing.BounceEnd = {(C)effectInformation.Timing.BounceEnd}");
            writter.WriteLine($"    eff.Timing.Accelerate = {effectInformation.Timing.Accelerate}");
            writter.WriteLine($"    eff.Timing.Decelerate = {effectInformation.Timing.Decelerate}");
            writter.WriteLine($"    eff.Timing.BounceEndIntensity = {effectInformation.Timing.BounceEndIntensity}");
            writter.WriteLine($"    eff.Timing.AutoReverse = {(C)effectInformation.Timing.AutoReverse}");
            // Each entry appends a new behavior through WriteBehaviorOnEffect, keeping list order.
            foreach (var t in effectInformation.BehaviorInformationList)
            {
                WriteBehaviorOnEffect(writter, t);
            }
            writter.WriteLine($"    seqc.ConvertToTextUnitEffect eff, {(PPT.MsoAnimTextUnitEffect)effectInformation.TextUnitEffect}");
            writter.WriteLine($"    eff.Timing.Speed = {effectInformation.Timing.Speed}");
            writter.WriteLine("    eff.Timing.RewindAtEnd = {0}", (C)(effectInformation.Timing.Rewind ? -1 : 0));
            // Removes Behaviors(1) once for each original behavior, which drops the preset's own
            // behaviors as long as the added ones sit after them. For example, with originCount =
            // 2 and three added behaviors, two deletions leave the three custom ones.
            writter.WriteLine(@"    For i = 1 To originCount
        eff.Behaviors(1).Delete
    Next");
        }

        /// <summary>
        /// Writes one Behaviors.Add plus its full timing, then the settings for its type. It relies
        /// on eff already being set by the calling effect writer, and leaves the new behavior in
        /// bhv.
        /// </summary>
        private static void WriteBehaviorOnEffect(TextWriter writter, BehaviorInformation behaviorInformation)
        {
            writter.WriteLine("    ' Behavior");
            // AnimType is cast to MsoAnimType, so the switch below uses the same numeric values
            // that appear here as constant names.
            writter.WriteLine($"    Set bhv = eff.Behaviors.Add({(PPT.MsoAnimType)behaviorInformation.AnimType})");
            writter.WriteLine($"    bhv.Timing.Duration = {behaviorInformation.Timing.Duration}");
            writter.WriteLine($"    bhv.Timing.TriggerDelayTime = {behaviorInformation.Timing.Delay}");
            writter.WriteLine($"    bhv.Timing.Speed = {behaviorInformation.Timing.Speed}");
            writter.WriteLine($"    bhv.Timing.RepeatCount = {behaviorInformation.Timing.Repeat}");
            writter.WriteLine($"    bhv.Timing.SmoothStart = {(C)behaviorInformation.Timing.SmoothStart}");
            writter.WriteLine($"    bhv.Timing.SmoothEnd = {(C)behaviorInformation.Timing.SmoothEnd}");
            writter.WriteLine($"    bhv.Timing.BounceEnd = {(C)behaviorInformation.Timing.BounceEnd}");
            writter.WriteLine($"    bhv.Timing.Accelerate = {behaviorInformation.Timing.Accelerate}");
            writter.WriteLine($"    bhv.Timing.Decelerate = {behaviorInformation.Timing.Decelerate}");
            writter.WriteLine($"    bhv.Timing.BounceEndIntensity = {behaviorInformation.Timing.BounceEndIntensity}");
            writter.WriteLine($"    bhv.Timing.AutoReverse = {(C)behaviorInformation.Timing.AutoReverse}");
            writter.WriteLine("    bhv.Timing.RewindAtEnd = {0}", (C)(behaviorInformation.Timing.Rewind ? -1 : 0));
            // Each case casts to the matching description class with as; an entry whose class does
            // not match its AnimType produces null and fails on first member access.
            switch (behaviorInformation.AnimType)
            {
                case 8:
                    SetBehaviorInformation setBehavior = (behaviorInformation as SetBehaviorInformation);
                    // Writes both settings on one VBA line using the colon statement separator;
                    // Property must have a value.
                    writter.WriteLine($"    bhv.SetEffect.Property = {(PPT.MsoAnimProperty)setBehavior.Property.Value}: bhv.SetEffect.To = {setBehavior.Value}");
                    break;
                case 5:
                    PropertyBehaviorInformation propertyBehavior = (behaviorInformation as PropertyBehaviorInformation);
                    // Property, From and To are each optional. From and To are written only when
                    // their text form is non-blank, and then they are inserted without quotes.
                    if (propertyBehavior.Property != null)
                        writter.WriteLine($"    bhv.PropertyEffect.Property = {(PPT.MsoAnimProperty)propertyBehavior.Property.Value}");
                    if (propertyBehavior.From != null && !string.IsNullOrWhiteSpace($"{propertyBehavior.From}"))
                    {
                        writter.WriteLine($"    bhv.PropertyEffect.From = {propertyBehavior.From}");
                    }
                    if (propertyBehavior.To != null && !string.IsNullOrWhiteSpace($"{propertyBehavior.To}"))
                    {
                        writter.WriteLine($"    bhv.PropertyEffect.To = {propertyBehavior.To}");
                    }
                    
                    // Each key point becomes a new point on the property effect. Value and Formula
                    // are wrapped in quotes, while Time is written as a number.
                    foreach (var keypoint in propertyBehavior.KeyPoints)
                    {
                        writter.WriteLine("    Set pt = bhv.PropertyEffect.Points.Add");
                        writter.WriteLine($"    pt.Time = {keypoint.Time}: pt.Value = \"{keypoint.Value}\": pt.Formula = \"{keypoint.Formula}\"");
                    }
                    break;
                case 2:
                    // Throws for this behavior type; the lines already written for the behavior
                    // (Add and timing) stay in the writer.
                    throw new System.Exception("颜色相关处理暂时无效。");
                case 3:
                    ScaleBehaviorInformation scale = behaviorInformation as ScaleBehaviorInformation;
                    // Only From and To values are written for scale behaviors added this way; any
                    // null end is left to PowerPoint's default.
                    if (scale.FromX != null)
                        writter.WriteLine($"    bhv.ScaleEffect.FromX = {scale.FromX.Value}");
                    if (scale.ToX != null)
                        writter.WriteLine($"    bhv.ScaleEffect.ToX = {scale.ToX.Value}");
                    if (scale.FromY != null)
                        writter.WriteLine($"    bhv.ScaleEffect.FromY = {scale.FromY.Value}");
                    if (scale.ToY != null)
                        writter.WriteLine($"    bhv.ScaleEffect.ToY = {scale.ToY.Value}");
                    break;
                case 4:
                    RotationBehaviorInformation rotation = behaviorInformation as RotationBehaviorInformation;
                    // When only By is used, From and To are skipped entirely, even if they have
                    // values.
                    if (rotation.IsOnlyUseBy())
                    {
                        if (rotation.By != null)
                            writter.WriteLine($"    bhv.RotationEffect.By = {rotation.By.Value}");
                        break;
                    }
                    if (rotation.From != null)
                        writter.WriteLine($"    bhv.RotationEffect.From = {rotation.From.Value}");
                    if (rotation.To != null)
                        writter.WriteLine($"    bhv.RotationEffect.To = {rotation.To.Value}");
                    break;
                case 7:
                    FilterBehaviorInformation filter = behaviorInformation as FilterBehaviorInformation;
                    // Reveal, Type and Subtype are each optional, but a Subtype line is always
                    // written, falling back to msoAnimFilterEffectSubtypeNone when none is given.
                    if (filter.Reveal != null)
                    {
                        writter.WriteLine($"    bhv.FilterEffect.Reveal = {(C)filter.Reveal.Value}");
                    }
                    if (filter.MainFilter != null)
                    {
                        writter.WriteLine($"    bhv.FilterEffect.Type = {(PPT.MsoAnimFilterEffectType)filter.MainFilter.Value}");
                    }
                    if (filter.SubFilter != null)
                    {
                        writter.WriteLine($"    bhv.FilterEffect.Subtype = {(PPT.MsoAnimFilterEffectSubtype)filter.SubFilter.Value}");
                    }
                    else
                    {
                        writter.WriteLine($"    bhv.FilterEffect.Subtype = {PPT.MsoAnimFilterEffectSubtype.msoAnimFilterEffectSubtypeNone}");
                    }
                    break;
                // This type gets only the shared timing lines written above.
                case 6:
                    break;
                case 1:
                    MotionBehaviorInformation motion = behaviorInformation as MotionBehaviorInformation;
                    // Each axis chooses independently between By and From/To, so X can be relative
                    // while Y uses explicit ends.
                    if (motion.IsOnlyUseByX())
                    {
                        if (motion.ByX != null) writter.WriteLine($"    bhv.MotionEffect.ByX = {motion.ByX.Value}");
                    }
                    else
                    {
                        if (motion.FromX != null) writter.WriteLine($"    bhv.MotionEffect.FromX = {motion.FromX.Value}");
                        if (motion.ToX != null) writter.WriteLine($"    bhv.MotionEffect.ToX = {motion.ToX.Value}");
                    }
                    if (motion.IsOnlyUseByY())
                    {
                        if (motion.ByY != null) writter.WriteLine($"    bhv.MotionEffect.ByY = {motion.ByY.Value}");
                    }
                    else
                    {
                        if (motion.FromY != null) writter.WriteLine($"    bhv.MotionEffect.FromY = {motion.FromY.Value}");
                        if (motion.ToY != null) writter.WriteLine($"    bhv.MotionEffect.ToY = {motion.ToY.Value}");
                    }
                    // The path text is quoted as given and written after the coordinate settings.
                    if (!string.IsNullOrWhiteSpace(motion.Path))
                    {
                        writter.WriteLine("    bhv.MotionEffect.Path = \"" + motion.Path + "\"");
                    }
                    break;
                // Unknown types also get only the shared timing lines.
                default:
                    break;
            }
        }
    }
}
