/*
 * Builds PowerPoint animation effects from stored effect descriptions and attaches them to shapes
 * in a slide's sequence. Apply walks a set of shapes and hands each one to AddEffectInformation.
 * That method picks a builder by the description's runtime class: artificial, scale-modified,
 * native or group, with groups recursing through the same dispatch. The artificial and
 * scale-modified builders start from a built-in effect chosen by NativeAnimType, reshape its
 * behaviours with AddBehaviorOnEffect or SetBehaviorOnEffect, and then copy the effect-level
 * timing across. Every effect is added with the with-previous trigger, and results come back as
 * lists in the order they were created.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace IxtaVan.Core.Animation
{
    /// <summary>
    /// 负责将动画附加到形状或组上的静态类。
    /// </summary>
    static class Attacher
    {
        /// <summary>
        /// 应用当前动画到一个形状范围。
        /// </summary>
        /// <param name="seqc">动画的主序列。</param>
        /// <param name="shprange">需要应用的形状集合范围。</param>
        /// <param name="nativeAnimEffect">动画效果对应的PowerPoint动画。</param>
        /// <returns>返回应用后的动画效果的集合。</returns>
        public static IEnumerable<Microsoft.Office.Interop.PowerPoint.Effect> Apply(
            EffectInformation effect,
            Sequence seqc, IEnumerable<Microsoft.Office.Interop.PowerPoint.Shape> shprange, NativeAnimType nativeAnimEffect)
        {
            // Results from all shapes are gathered into one list, shape by shape, so the effects
            // of the first shape come first and a group description can contribute several entries
            // per shape.
            var ls = new List<Microsoft.Office.Interop.PowerPoint.Effect>();
            // A null range yields an empty list rather than an exception.
            if (shprange == null) return ls;
            foreach (var shp in shprange)
            {
                // The same nativeAnimEffect is passed for every shape, so each shape gets an
                // effect built on the same built-in type.
                ls.AddRange(
                    AddEffectInformation(seqc, shp, effect, nativeAnimEffect));
            }
            return ls;
        }

        /// <summary>
        /// 添加当前动画到指定主序列中的形状上。
        /// </summary>
        /// <param name="sequence">动画的主要序列。</param>
        /// <param name="shape">需要添加动画对应的形状。</param>
        /// <param name="effectInformation">动画效果整理体。</param>
        /// <param name="animEffect">动画效果对应的PowerPoint动画。</param>
        /// <returns>返回应用后的动画效果的集合。</returns>
        public static IEnumerable<Microsoft.Office.Interop.PowerPoint.Effect> AddEffectInformation(
            Sequence sequence, Microsoft.Office.Interop.PowerPoint.Shape shape,
            EffectInformation effectInformation, NativeAnimType animEffect)
        {
            // Always returns a list, even for a single effect, so callers treat plain and group
            // descriptions alike.
            var ls = new List<Microsoft.Office.Interop.PowerPoint.Effect>();
            // The tests run in order and the first one that matches decides the builder; a
            // description of any other class falls through every test, and the method returns an
            // empty list without touching the sequence.
            if (effectInformation is ArtificialEffectInformation)
                ls.Add(
                    AddArtificialAnimationOnShape(sequence, shape,
                            effectInformation as ArtificialEffectInformation, animEffect));
            else if (effectInformation is ScaleModifiedEffectInformation)
                ls.Add(
                    AddScaleModifiedAnimationOnShape(sequence, shape,
                        effectInformation as ScaleModifiedEffectInformation, animEffect));
            else if (effectInformation is NativeEffectInformation)
                ls.Add(
                    AddNativeAnimationOnShape(sequence, shape,
                    effectInformation as NativeEffectInformation));
            else if (effectInformation is GroupEffectInformation)
                ls.AddRange(
                    AddGroupAnimationOnShapeRange(sequence, shape,
                        effectInformation as GroupEffectInformation));
            return ls;
        }

        /// <summary>
        /// 添加当前动画到指定主序列中的一组形状组成的组合形状上。
        /// </summary>
        /// <param name="sequence">动画的主要序列。</param>
        /// <param name="shp">储存该组形状的组合形状。</param>
        /// <param name="effInformation">动画效果整理体组合体。</param>
        /// <returns>返回应用后的动画效果的集合。</returns>
        public static IEnumerable<Microsoft.Office.Interop.PowerPoint.Effect> AddGroupAnimationOnShapeRange(
            Sequence sequence, Microsoft.Office.Interop.PowerPoint.Shape shp,
            GroupEffectInformation effInformation)
        {
            // Unlike AddEffectInformation, the group path takes no built-in type from the caller:
            // each member supplies its own NativeType, so members of one group can start from
            // different built-in effects.
            var ls = new List<Microsoft.Office.Interop.PowerPoint.Effect>();
            // Members are applied in list order to the same shape, and nested groups recurse here
            // with their effects spliced in where the group stands. Example: members [A, group[B,
            // C], D] produce effects A, B, C, D.
            foreach (var effectInformation in
                effInformation.EffectInformationList)
                if (effectInformation is ArtificialEffectInformation)
                    ls.Add(
                        AddArtificialAnimationOnShape(sequence, shp,
                        effectInformation as ArtificialEffectInformation,
                        effectInformation.NativeType));
                else if (effectInformation is ScaleModifiedEffectInformation)
                    ls.Add(
                        AddScaleModifiedAnimationOnShape(sequence, shp,
                        effectInformation as ScaleModifiedEffectInformation,
                        effectInformation.NativeType));
                else if (effectInformation is NativeEffectInformation)
                    ls.Add(
                        AddNativeAnimationOnShape(sequence, shp,
                        effectInformation as NativeEffectInformation));
                else if (effectInformation is GroupEffectInformation)
                    ls.AddRange(
                        AddGroupAnimationOnShapeRange(sequence, shp,
                        effectInformation as GroupEffectInformation));
            return ls;
        }

        #region Main

        /// <summary>
        /// 添加伪原生动画到指定序列中的形状上。
        /// </summary>
        /// <param name="sequence">动画的主要序列。</param>
        /// <param name="shape">需要添加动画对应的形状。</param>
        /// <param name="effectInformation">动画效果整理体。</param>
        /// <param name="animEffect">动画效果对应的PowerPoint动画。</param>
        /// <returns>返回应用后的动画效果。</returns>
        private static Microsoft.Office.Interop.PowerPoint.Effect AddArtificialAnimationOnShape(
            Sequence sequence, Microsoft.Office.Interop.PowerPoint.Shape shape,
            ArtificialEffectInformation effectInformation, NativeAnimType animEffect)
        {
            // The numeric id is cast straight to MsoAnimEffect, so it must be a value the sequence
            // accepts for AddEffect.
            int effectType = animEffect.EffectTypeId;
            // The built-in effect is created first so that it exists in the sequence with its own
            // behaviours, which the routines below either overwrite or strip. The with-previous
            // trigger makes it start together with the preceding item in the sequence.
            var eff = sequence.AddEffect(shape,
                (MsoAnimEffect)effectType,
                MsoAnimateByLevel.msoAnimateLevelNone,
                MsoAnimTriggerType.msoAnimTriggerWithPrevious);
            // Path-type built-in effects go to a separate routine that may reuse the first
            // built-in behaviour instead of removing all of them.
            if (animEffect.GetAbstactType() == NativeAnimAbstractType.Path)
                return AddArtificialAnimationOnShapePath(sequence, effectInformation, animEffect, eff);
            return AddArtificialAnimationOnShapeNormal(sequence, effectInformation, animEffect, eff);
        }


        /// <summary>
        /// 添加伪原生动画到指定序列中的形状上。
        /// </summary>
        /// <param name="sequence">动画的主要序列。</param>
        /// <param name="effectInformation">动画效果整理体。</param>
        /// <param name="animEffect">动画效果对应的PowerPoint动画。</param>
        /// <param name="eff">需要设置的动画效果。</param>
        /// <returns>返回应用后的动画效果。</returns>
        private static Microsoft.Office.Interop.PowerPoint.Effect AddArtificialAnimationOnShapeNormal(
            Sequence sequence, ArtificialEffectInformation effectInformation,
            NativeAnimType animEffect, Microsoft.Office.Interop.PowerPoint.Effect eff)
        {
            // The built-in behaviour count is taken before anything is added, and the custom
            // behaviours are appended after them. This is what lets the cleanup loop at the end
            // find the built-in ones at the front.
            int behaviorCount = eff.Behaviors.Count;
            // Exit is only written when the built-in type allows it, and IsExit is cast straight
            // to MsoTriState.
            if (animEffect.CanExit())
                eff.Exit = (MsoTriState)animEffect.IsExit;

            // Duration is set here before behaviours are added and written again after the
            // text-unit conversion, so the stored value is the last one assigned.
            eff.Timing.Duration = effectInformation.Timing.Duration;
            // Each stored behaviour is appended in list order with its own timing and settings. A
            // behaviour numbered 2 throws in AddBehaviorOnEffect, leaving the effect half built in
            // the sequence.
            foreach (var behaviorInformation in effectInformation.BehaviorInformationList)
                AddBehaviorOnEffect(eff, behaviorInformation);
            // TextUnitEffect is cast straight to MsoAnimTextUnitEffect and applied through the
            // sequence once the custom behaviours exist.
            sequence.ConvertToTextUnitEffect(eff, (MsoAnimTextUnitEffect)effectInformation.TextUnitEffect);
            eff.Timing.Duration = effectInformation.Timing.Duration;
            eff.Timing.TriggerDelayTime = effectInformation.Timing.Delay;
            eff.Timing.RepeatCount = effectInformation.Timing.Repeat;
            eff.Timing.SmoothStart = (MsoTriState)effectInformation.Timing.SmoothStart;
            eff.Timing.SmoothEnd = (MsoTriState)effectInformation.Timing.SmoothEnd;
            eff.Timing.BounceEnd = (MsoTriState)effectInformation.Timing.BounceEnd;
            eff.Timing.Accelerate = effectInformation.Timing.Accelerate;
            eff.Timing.Decelerate = effectInformation.Timing.Decelerate;
            eff.Timing.BounceEndIntensity = effectInformation.Timing.BounceEndIntensity;
            eff.Timing.AutoReverse = (MsoTriState)effectInformation.Timing.AutoReverse;
            eff.Timing.Speed = effectInformation.Timing.Speed;
            // Rewind is a bool, while the other flags are stored as tri-state numbers, so it is
            // mapped to msoTrue or msoFalse explicitly.
            eff.Timing.RewindAtEnd = (MsoTriState)(effectInformation.Timing.Rewind ? MsoTriState.msoTrue : MsoTriState.msoFalse);
            // Deleting index 1 repeatedly removes the built-in behaviours one at a time, because
            // each deletion shifts the rest down. Example: a built-in effect with 2 behaviours
            // plus 3 appended custom ones holds 5, and two deletions leave exactly the 3 custom
            // ones at indexes 1 to 3.
            for (int i = 0; i < behaviorCount; i++)
                eff.Behaviors[1].Delete();
            return eff;
        }


        /// <summary>
        /// 添加伪原生动画到指定序列中的形状上。
        /// </summary>
        /// <param name="sequence">动画的主要序列。</param>
        /// <param name="effectInformation">动画效果整理体。</param>
        /// <param name="animEffect">动画效果对应的PowerPoint动画。</param>
        /// <param name="eff">需要设置的动画效果。</param>
        /// <returns>返回应用后的动画效果。</returns>
        private static Microsoft.Office.Interop.PowerPoint.Effect AddArtificialAnimationOnShapePath(
            Sequence sequence, ArtificialEffectInformation effectInformation,
            NativeAnimType animEffect, Microsoft.Office.Interop.PowerPoint.Effect eff)
        {
            // As in the normal routine, the built-in behaviour count is recorded before any custom
            // behaviour is appended.
            int behaviorCount = eff.Behaviors.Count;
            if (animEffect.CanExit())
                eff.Exit = (MsoTriState)animEffect.IsExit;

            // Here the effect timing is written before the behaviours, while Speed and RewindAtEnd
            // wait until after the text-unit conversion.
            eff.Timing.Duration = effectInformation.Timing.Duration;
            eff.Timing.TriggerDelayTime = effectInformation.Timing.Delay;
            eff.Timing.RepeatCount = effectInformation.Timing.Repeat;
            eff.Timing.SmoothStart = (MsoTriState)effectInformation.Timing.SmoothStart;
            eff.Timing.SmoothEnd = (MsoTriState)effectInformation.Timing.SmoothEnd;
            eff.Timing.BounceEnd = (MsoTriState)effectInformation.Timing.BounceEnd;
            eff.Timing.Accelerate = effectInformation.Timing.Accelerate;
            eff.Timing.Decelerate = effectInformation.Timing.Decelerate;
            eff.Timing.BounceEndIntensity = effectInformation.Timing.BounceEndIntensity;
            eff.Timing.AutoReverse = (MsoTriState)effectInformation.Timing.AutoReverse;

            // With no stored behaviours the effect keeps its built-in behaviours and is returned
            // at once. In that case the text-unit conversion, Speed and RewindAtEnd are not set.
            if (effectInformation.BehaviorInformationList.Count == 0) return eff;
            bool hasFirstMotion = false;
            // When the list starts with a motion, that motion is written into the existing first
            // behaviour rather than appended. Its coordinates, timing and path string replace what
            // the built-in behaviour held.
            if (effectInformation.BehaviorInformationList[0] is MotionBehaviorInformation motion)
            {
                hasFirstMotion = true;
                SetBehaviorOnEffect(eff, eff.Behaviors[1], motion);
                // Skip(1) keeps the first motion from being applied twice; the remaining entries
                // are appended after the built-in behaviours.
                foreach (var behaviorInformation in effectInformation.BehaviorInformationList.Skip(1))
                    AddBehaviorOnEffect(eff, behaviorInformation);
            }
            else
            {
                foreach (var behaviorInformation in effectInformation.BehaviorInformationList)
                    AddBehaviorOnEffect(eff, behaviorInformation);
            }
            sequence.ConvertToTextUnitEffect(eff, (MsoAnimTextUnitEffect)effectInformation.TextUnitEffect);
            eff.Timing.Speed = effectInformation.Timing.Speed;
            eff.Timing.RewindAtEnd = (MsoTriState)(effectInformation.Timing.Rewind ?
                MsoTriState.msoTrue : MsoTriState.msoFalse);
            // Once the first built-in behaviour has been reused, none of the built-in behaviours
            // are deleted. Example: a built-in effect with 1 behaviour and a list [motion,
            // rotation] ends with 2 behaviours, the rewritten first one and the appended rotation.
            if (hasFirstMotion) return eff;
            // Without a leading motion, the built-in behaviours sit at the front and are removed
            // the same way as in the normal routine.
            for (int i = 0; i < behaviorCount; i++)
                eff.Behaviors[1].Delete();
            return eff;
        }

        /// <summary>
        /// 添加可伸缩的动画到指定序列中的形状上。
        /// </summary>
        /// <param name="sequence">动画的主要序列。</param>
        /// <param name="shape">需要添加动画对应的形状。</param>
        /// <param name="effectInformation">动画效果整理体。</param>
        /// <param name="animEffect">动画效果对应的PowerPoint动画。</param>
        /// <returns>返回应用后的动画效果。</returns>
        private static Microsoft.Office.Interop.PowerPoint.Effect AddScaleModifiedAnimationOnShape(
            Sequence sequence, Microsoft.Office.Interop.PowerPoint.Shape shape,
            ScaleModifiedEffectInformation effectInformation, NativeAnimType animEffect)
        {
            // 由于有关Scale 的Behavior仅可伸缩，所以此处特判。

            var eff = CreateScalePrototypeEffect(sequence, shape, animEffect);
            // After the prototype is built every remaining behaviour is a scale one, so this is
            // the number of scale slots available.
            int behaviorCount = eff.Behaviors.Count;
            int scaleEffectBehaviorCount = effectInformation.BehaviorInformationList.OfType<ScaleBehaviorInformation>().Count();
            // Scale behaviours are only reused from the prototype, never appended. A description
            // with more scale entries than the built-in effect provides is rejected with an
            // exception, after the prototype effect is already in the sequence.
            if (behaviorCount < scaleEffectBehaviorCount)
                throw new Exception("Attacher.AddScaleModifiedAnimationOnShape: 无法在现有的伸缩行为上添加新的动画。");
            // Surplus scale slots are deleted from the front. Example: 3 prototype slots and 2
            // stored scale entries give delCount 1, and after one deletion the former slots 2 and
            // 3 sit at indexes 1 and 2, matching the two entries.
            int delCount = behaviorCount - scaleEffectBehaviorCount;
            for (int i = 0; i < delCount; i++)
                eff.Behaviors[1].Delete();
            if (animEffect.CanExit())
                eff.Exit = (MsoTriState)animEffect.IsExit;
            // scales keeps the stored scale entries in list order, and their positions give the
            // behaviour indexes used below.
            var scales = effectInformation.BehaviorInformationList.OfType<ScaleBehaviorInformation>().ToList();
            foreach (var behaviorInformation in effectInformation.BehaviorInformationList)
            {
                // Non-scale entries are appended after the scale slots, so they never shift the
                // indexes 1 to n that the scale entries map to.
                if (!(behaviorInformation is ScaleBehaviorInformation))
                    // 非ScaleBehavior的行为直接添加
                    AddBehaviorOnEffect(eff, behaviorInformation);
                else
                {
                    // 针对Scale进行洗花
                    var info = (ScaleBehaviorInformation)behaviorInformation;
                    // The entry's position among the scale entries, plus one for the 1-based
                    // collection, selects its slot, so the second scale entry writes behaviour 2.
                    // IndexOf returns the first match, so an entry that appears twice in the list
                    // writes the same slot both times.
                    int behaviorId = scales.IndexOf(info) + 1;
                    var behavior = eff.Behaviors[behaviorId];
                    // Only the relative By values and Duration, Delay and Speed are written into a
                    // reused slot. The scale entry's From/To values and its other timing flags are
                    // not applied here.
                    behavior.ScaleEffect.ByX = (float)info.ByX;
                    behavior.ScaleEffect.ByY = (float)info.ByY;
                    behavior.Timing.Duration = behaviorInformation.Timing.Duration;
                    behavior.Timing.TriggerDelayTime = behaviorInformation.Timing.Delay;
                    behavior.Timing.Speed = behaviorInformation.Timing.Speed;
                }
            }
            // Effect-level timing is applied after all behaviours are in place, with Speed and
            // RewindAtEnd set after the text-unit conversion, as in the path routine.
            eff.Timing.Duration = effectInformation.Timing.Duration;
            eff.Timing.TriggerDelayTime = effectInformation.Timing.Delay;
            eff.Timing.RepeatCount = effectInformation.Timing.Repeat;
            eff.Timing.SmoothStart = (MsoTriState)effectInformation.Timing.SmoothStart;
            eff.Timing.SmoothEnd = (MsoTriState)effectInformation.Timing.SmoothEnd;
            eff.Timing.BounceEnd = (MsoTriState)effectInformation.Timing.BounceEnd;
            eff.Timing.Accelerate = effectInformation.Timing.Accelerate;
            eff.Timing.Decelerate = effectInformation.Timing.Decelerate;
            eff.Timing.BounceEndIntensity = effectInformation.Timing.BounceEndIntensity;
            eff.Timing.AutoReverse = (MsoTriState)effectInformation.Timing.AutoReverse;
            sequence.ConvertToTextUnitEffect(eff, (MsoAnimTextUnitEffect)effectInformation.TextUnitEffect);
            eff.Timing.Speed = effectInformation.Timing.Speed;
            eff.Timing.RewindAtEnd = (MsoTriState)(effectInformation.Timing.Rewind ?
                MsoTriState.msoTrue : MsoTriState.msoFalse);
            return eff;
        }
        /// <summary>
        /// Adds the built-in effect for animEffect and strips every behaviour that is not a scale,
        /// leaving a prototype whose scale behaviours AddScaleModifiedAnimationOnShape then fills
        /// in.
        /// </summary>
        private static Microsoft.Office.Interop.PowerPoint.Effect CreateScalePrototypeEffect(
            Sequence sequence, Microsoft.Office.Interop.PowerPoint.Shape shape, NativeAnimType animEffect
            )
        {
            int effectType = animEffect.EffectTypeId;
            var eff = sequence.AddEffect(shape,
                (MsoAnimEffect)effectType,
                MsoAnimateByLevel.msoAnimateLevelNone,
                MsoAnimTriggerType.msoAnimTriggerWithPrevious);
            // The loop runs from the last index down to 1 because deleting a behaviour shifts the
            // later ones down; walking backwards keeps every index still to be visited valid.
            for (int i = eff.Behaviors.Count; i >= 1; i--)
                if (eff.Behaviors[i].Type != MsoAnimType.msoAnimTypeScale)
                    eff.Behaviors[i].Delete();
            return eff;
        }


        /// <summary>
        /// 添加原生动画到指定序列中的形状上。
        /// </summary>
        /// <param name="sequence">动画的主要序列。</param>
        /// <param name="shape">需要添加动画对应的形状。</param>
        /// <param name="effectInformation">动画效果整理体。</param>
        /// <returns>返回应用后的动画效果。</returns>
        private static Microsoft.Office.Interop.PowerPoint.Effect AddNativeAnimationOnShape(
            Sequence sequence, Microsoft.Office.Interop.PowerPoint.Shape shape,
            NativeEffectInformation effectInformation)
        {
            // The effect is added directly from the stored MsoAnimEffect value rather than from a
            // numeric id, and its built-in behaviours are kept.
            var eff = sequence.AddEffect(shape,
                effectInformation.AnimEffect,
                MsoAnimateByLevel.msoAnimateLevelNone,
                MsoAnimTriggerType.msoAnimTriggerWithPrevious);
            if (effectInformation.NativeType.CanExit())
                eff.Exit = (MsoTriState)effectInformation.NativeType.IsExit;

            // Only spin and grow/shrink read Arguments, and any other effect ignores them. For
            // spin, the first argument becomes the rotation amount of the first behaviour.
            if (effectInformation.AnimEffect == MsoAnimEffect.msoAnimEffectSpin)
                eff.Behaviors[1].RotationEffect.By =
                    float.Parse(effectInformation.Arguments[0]);
            else if (effectInformation.AnimEffect == MsoAnimEffect.msoAnimEffectGrowShrink)
            {
                // Grow/shrink needs two arguments, the first for ByX and the second for ByY.
                // float.Parse reads them with the current culture and throws if an entry is
                // missing or is not a number.
                eff.Behaviors[1].ScaleEffect.ByX = float.Parse(effectInformation.Arguments[0]);
                eff.Behaviors[1].ScaleEffect.ByY = float.Parse(effectInformation.Arguments[1]);
            }

            // All stored effect-level timing is copied, including Speed and RewindAtEnd, before
            // the conversion below.
            eff.Timing.Duration = effectInformation.Timing.Duration;
            eff.Timing.TriggerDelayTime = effectInformation.Timing.Delay;
            eff.Timing.RepeatCount = effectInformation.Timing.Repeat;
            eff.Timing.SmoothStart = (MsoTriState)effectInformation.Timing.SmoothStart;
            eff.Timing.SmoothEnd = (MsoTriState)effectInformation.Timing.SmoothEnd;
            eff.Timing.BounceEnd = (MsoTriState)effectInformation.Timing.BounceEnd;
            eff.Timing.Accelerate = effectInformation.Timing.Accelerate;
            eff.Timing.Decelerate = effectInformation.Timing.Decelerate;
            eff.Timing.BounceEndIntensity = effectInformation.Timing.BounceEndIntensity;
            eff.Timing.AutoReverse = (MsoTriState)effectInformation.Timing.AutoReverse;
            eff.Timing.Speed = effectInformation.Timing.Speed;
            eff.Timing.RewindAtEnd = (MsoTriState)(effectInformation.Timing.Rewind ?
                MsoTriState.msoTrue : MsoTriState.msoFalse);
            // Here the text-unit conversion comes last, after all timing has been copied, unlike
            // in the artificial routines.
            sequence.ConvertToTextUnitEffect(eff, (MsoAnimTextUnitEffect)effectInformation.TextUnitEffect);
            return eff;
        }

        #endregion

        #region AddAnimation

        /// <summary>
        /// Appends one new behaviour to the effect, copies the stored behaviour timing onto it, and
        /// then fills the type-specific settings chosen by AnimType.
        /// </summary>
        private static void AddBehaviorOnEffect(
            Microsoft.Office.Interop.PowerPoint.Effect effect,
            BehaviorInformation behaviorInformation)
        {
            // AnimType is cast to MsoAnimType to create the behaviour, and the switch below reads
            // the same number. It must therefore agree with the information's class, since each
            // branch casts with as and reads the result.
            var behavior = effect.Behaviors.Add((MsoAnimType)behaviorInformation.AnimType);
            behavior.Timing.Duration = behaviorInformation.Timing.Duration;
            behavior.Timing.TriggerDelayTime = behaviorInformation.Timing.Delay;
            behavior.Timing.Speed = behaviorInformation.Timing.Speed;
            behavior.Timing.SmoothStart = (MsoTriState)behaviorInformation.Timing.SmoothStart;
            behavior.Timing.SmoothEnd = (MsoTriState)behaviorInformation.Timing.SmoothEnd;
            behavior.Timing.BounceEnd = (MsoTriState)behaviorInformation.Timing.BounceEnd;
            behavior.Timing.Accelerate = behaviorInformation.Timing.Accelerate;
            behavior.Timing.Decelerate = behaviorInformation.Timing.Decelerate;
            behavior.Timing.BounceEndIntensity = behaviorInformation.Timing.BounceEndIntensity;
            behavior.Timing.AutoReverse = (MsoTriState)behaviorInformation.Timing.AutoReverse;
            behavior.Timing.RewindAtEnd = (MsoTriState)(behaviorInformation.Timing.Rewind ?
                MsoTriState.msoTrue : MsoTriState.msoFalse);
            // Null values are skipped throughout, leaving whatever the new behaviour already holds
            // for that field. A number with no case here gets only the timing set above.
            switch (behaviorInformation.AnimType)
            {
                case 1:
                    var motion = behaviorInformation as MotionBehaviorInformation;
                    var Motion = behavior.MotionEffect;
                    // For each axis either the relative By value or the From/To pair is written,
                    // never both. The choice is made per axis, so X can be relative while Y uses
                    // From/To.
                    if (motion.IsOnlyUseByX())
                    {
                        if (motion.ByX != null)
                            Motion.ByX = (float)motion.ByX;
                    }
                    else
                    {
                        if (motion.FromX != null)
                            Motion.FromX = (float)motion.FromX;
                        if (motion.ToX != null)
                            Motion.ToX = (float)motion.ToX;
                    }
                    if (motion.IsOnlyUseByY())
                    {
                        if (motion.ByY != null)
                            Motion.ByY = (float)motion.ByY;
                    }
                    else
                    {
                        if (motion.FromY != null)
                            Motion.FromY = (float)motion.FromY;
                        if (motion.ToY != null)
                            Motion.ToY = (float)motion.ToY;
                    }
                    // A non-blank path string is written after the coordinates, and blank or
                    // whitespace-only paths are ignored.
                    if (!string.IsNullOrWhiteSpace(motion.Path))
                        Motion.Path = motion.Path;
                    break;
                case 2:
                    // Number 2 always throws, after the behaviour has already been appended to the
                    // effect.
                    throw new Exception("颜色相关处理暂时无效。");
                case 3:
                    // From and To are written independently for each axis, and there is no By
                    // branch here; relative scaling is written only by the scale-modified routine.
                    var scale = behaviorInformation as ScaleBehaviorInformation;
                    var Scale = behavior.ScaleEffect;
                    if (scale.FromX != null)
                        Scale.FromX = (float)scale.FromX;
                    if (scale.ToX != null)
                        Scale.ToX = (float)scale.ToX;
                    if (scale.FromY != null)
                        Scale.FromY = (float)scale.FromY;
                    if (scale.ToY != null)
                        Scale.ToY = (float)scale.ToY;
                    break;
                case 4:
                    var rotation = behaviorInformation as RotationBehaviorInformation;
                    var Rotation = behavior.RotationEffect;
                    // Rotation uses one switch for both By and From/To, unlike motion's per-axis
                    // choice.
                    if (rotation.IsOnlyUseBy())
                    {
                        if (rotation.By != null)
                            Rotation.By = (float)rotation.By;
                    }
                    else
                    {
                        if (rotation.From != null)
                            Rotation.From = (float)rotation.From;
                        if (rotation.To != null)
                            Rotation.To = (float)rotation.To;
                    }
                    break;
                case 5:
                    var property = behaviorInformation as PropertyBehaviorInformation;
                    var Property = behavior.PropertyEffect;
                    // The stored property number is cast to MsoAnimProperty, and From and To are
                    // passed on as stored.
                    if (property.Property != null)
                        Property.Property = (MsoAnimProperty)property.Property;
                    if (property.From != null)
                        Property.From = property.From;
                    if (property.To != null)
                        Property.To = property.To;
                    // Key points are added in list order, each with its time cast to float, its
                    // value and its formula.
                    foreach (var point in property.KeyPoints)
                    {
                        var thePoint = Property.Points.Add();
                        thePoint.Time = (float)point.Time;
                        thePoint.Value = point.Value;
                        thePoint.Formula = point.Formula;
                    }
                    break;
                // Number 6 gets only the shared timing set above.
                case 6:
                    // Command的类型在此项目中暂时用不到，故不进行其他处理。
                    break;
                case 7:
                    var filter = behaviorInformation as FilterBehaviorInformation;
                    var Filter = behavior.FilterEffect;
                    // Reveal is a stored number cast straight to MsoTriState.
                    if (filter.Reveal != null)
                        Filter.Reveal = (MsoTriState)filter.Reveal;
                    if (filter.MainFilter != null)
                        Filter.Type = (MsoAnimFilterEffectType)filter.MainFilter;
                    // When no sub-filter is stored, the subtype is set to none explicitly rather
                    // than left as it was.
                    if (filter.SubFilter != null)
                        Filter.Subtype = (MsoAnimFilterEffectSubtype)filter.SubFilter;
                    else
                        Filter.Subtype = MsoAnimFilterEffectSubtype.msoAnimFilterEffectSubtypeNone;
                    break;
                case 8:
                    var set = behaviorInformation as SetBehaviorInformation;
                    var Set = behavior.SetEffect;
                    // Property is only assigned when it is set and is not none.
                    if (set.Property != null &&
                        set.Property != (int)MsoAnimProperty.msoAnimNone)
                        Set.Property = (MsoAnimProperty)set.Property;
                    // This test is separate from the one above, and a null Property also passes
                    // it, since a null int? never equals a number. Example: Property null with
                    // Value set leaves the property untouched but still writes To, while Property
                    // equal to none writes neither.
                    if (set.Property != (int)MsoAnimProperty.msoAnimNone)
                        Set.To = set.Value;
                    break;
            }
        }


        /// <summary>
        /// Writes a stored behaviour into a behaviour that already exists on the effect instead of
        /// appending one. The path routine uses it to reuse the first built-in behaviour for a
        /// leading motion.
        /// </summary>
        private static void SetBehaviorOnEffect(
            Microsoft.Office.Interop.PowerPoint.Effect effect,
            Microsoft.Office.Interop.PowerPoint.AnimationBehavior behavior,
            BehaviorInformation behaviorInformation)
        {
            var behavior2 = behavior;

            // Applies the same timing as AddBehaviorOnEffect except RewindAtEnd, which keeps the
            // existing behaviour's value.
            behavior2.Timing.Duration = behaviorInformation.Timing.Duration;
            behavior2.Timing.TriggerDelayTime = behaviorInformation.Timing.Delay;
            behavior2.Timing.Speed = behaviorInformation.Timing.Speed;
            behavior2.Timing.SmoothStart = (MsoTriState)behaviorInformation.Timing.SmoothStart;
            behavior2.Timing.SmoothEnd = (MsoTriState)behaviorInformation.Timing.SmoothEnd;
            behavior2.Timing.BounceEnd = (MsoTriState)behaviorInformation.Timing.BounceEnd;
            behavior2.Timing.Accelerate = behaviorInformation.Timing.Accelerate;
            behavior2.Timing.Decelerate = behaviorInformation.Timing.Decelerate;
            behavior2.Timing.BounceEndIntensity = behaviorInformation.Timing.BounceEndIntensity;
            behavior2.Timing.AutoReverse = (MsoTriState)behaviorInformation.Timing.AutoReverse;
            // The switch matches AddBehaviorOnEffect branch for branch, so a change to how one
            // behaviour kind is written has to be made in both methods.
            switch (behaviorInformation.AnimType)
            {
                case 1:
                    var motion = behaviorInformation as MotionBehaviorInformation;
                    var Motion = behavior2.MotionEffect;
                    if (motion.IsOnlyUseByX())
                    {
                        if (motion.ByX != null)
                            Motion.ByX = (float)motion.ByX;
                    }
                    else
                    {
                        if (motion.FromX != null)
                            Motion.FromX = (float)motion.FromX;
                        if (motion.ToX != null)
                            Motion.ToX = (float)motion.ToX;
                    }
                    if (motion.IsOnlyUseByY())
                    {
                        if (motion.ByY != null)
                            Motion.ByY = (float)motion.ByY;
                    }
                    else
                    {
                        if (motion.FromY != null)
                            Motion.FromY = (float)motion.FromY;
                        if (motion.ToY != null)
                            Motion.ToY = (float)motion.ToY;
                    }
                    if (!string.IsNullOrWhiteSpace(motion.Path))
                        Motion.Path = motion.Path;
                    break;
                case 2:
                    // As in AddBehaviorOnEffect, number 2 always throws; here the behaviour
                    // already existed, so its timing has been overwritten before the exception.
                    throw new Exception("颜色相关处理暂时无效。");
                case 3:
                    var scale = behaviorInformation as ScaleBehaviorInformation;
                    var Scale = behavior2.ScaleEffect;
                    if (scale.FromX != null)
                        Scale.FromX = (float)scale.FromX;
                    if (scale.ToX != null)
                        Scale.ToX = (float)scale.ToX;
                    if (scale.FromY != null)
                        Scale.FromY = (float)scale.FromY;
                    if (scale.ToY != null)
                        Scale.ToY = (float)scale.ToY;
                    break;
                case 4:
                    var rotation = behaviorInformation as RotationBehaviorInformation;
                    var Rotation = behavior2.RotationEffect;
                    if (rotation.IsOnlyUseBy())
                    {
                        if (rotation.By != null)
                            Rotation.By = (float)rotation.By;
                    }
                    else
                    {
                        if (rotation.From != null)
                            Rotation.From = (float)rotation.From;
                        if (rotation.To != null)
                            Rotation.To = (float)rotation.To;
                    }
                    break;
                case 5:
                    var property = behaviorInformation as PropertyBehaviorInformation;
                    var Property = behavior2.PropertyEffect;
                    if (property.Property != null)
                        Property.Property = (MsoAnimProperty)property.Property;
                    if (property.From != null)
                        Property.From = property.From;
                    if (property.To != null)
                        Property.To = property.To;
                    foreach (var point in property.KeyPoints)
                    {
                        var thePoint = Property.Points.Add();
                        thePoint.Time = (float)point.Time;
                        thePoint.Value = point.Value;
                        thePoint.Formula = point.Formula;
                    }
                    break;
                case 6:
                    // Command的类型在此项目中暂时用不到，故不进行其他处理。
                    break;
                case 7:
                    var filter = behaviorInformation as FilterBehaviorInformation;
                    var Filter = behavior2.FilterEffect;
                    if (filter.Reveal != null)
                        Filter.Reveal = (MsoTriState)filter.Reveal;
                    if (filter.MainFilter != null)
                        Filter.Type = (MsoAnimFilterEffectType)filter.MainFilter;
                    if (filter.SubFilter != null)
                        Filter.Subtype = (MsoAnimFilterEffectSubtype)filter.SubFilter;
                    else
                        Filter.Subtype = MsoAnimFilterEffectSubtype.msoAnimFilterEffectSubtypeNone;
                    break;
                case 8:
                    var set = behaviorInformation as SetBehaviorInformation;
                    var Set = behavior2.SetEffect;
                    // Uses the same split between the two Set tests as AddBehaviorOnEffect, so a
                    // null Property still writes To.
                    if (set.Property != null &&
                        set.Property != (int)MsoAnimProperty.msoAnimNone)
                        Set.Property = (MsoAnimProperty)set.Property;
                    if (set.Property != (int)MsoAnimProperty.msoAnimNone)
                        Set.To = set.Value;
                    break;
            }
        }
        #endregion
    }
}
