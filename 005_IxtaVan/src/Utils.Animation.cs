/*
 * Adjusts timing fields of PowerPoint animation effects in bulk. Every read and write goes through
 * GetEffectTiming and SetEffectTiming, or their pair versions. The pair versions read a pair's
 * first effect and write to all of its effects. Writes are bounded so delays and durations never
 * go negative and smoothing and bounce stay within 0–1. The Spread methods leave the first item
 * alone and give the k-th following item step × k. The Interpolate methods take the first and last
 * pair's values as endpoints and fill every pair along a curve from EasingFunction, and the All
 * variants repeat this for each of the five timing fields.
 */
using IxtaVan.Core.Model;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;

internal static class EffectTiming
{
    #region 结构体
    /// <summary>
    ///     公用，提供所有可用的缓动曲线类型。
    /// </summary>
    public enum EasingType
    {
        Linear,

        /// <summary>
        /// Raises the input to the fourth power, so 0.5 maps to 0.0625 and the curve starts slowly.
        /// </summary>
        Exponential,

        /// <summary>
        /// Ignores the input and returns a new random number from 0 up to 1 on every call.
        /// </summary>
        Lottery,

        /// <summary>
        /// Decaying sine: at an input of 1 the power-of-two factor is 1 and the negated sine term
        /// is about 1, so the curve ends near 1, while near 0 the factor 2^-10 keeps it close to 0.
        /// </summary>
        Lasting
    }
    /// <summary>
    ///     公用，提供缓动曲线的使用方式。
    /// </summary>
    public enum EasingMode2
    {
        EaseOut,

        EaseIn,

        EaseInEaseOut,

        EaseOutEaseIn,
    }
    /// <summary>
    /// The SpreadAll and InterpolateAll methods loop over the integers 0 to 4 and cast them to this
    /// enum, so adding, removing or reordering members changes which fields those loops touch.
    /// </summary>
    public enum EffectTimingField
    {
        Delay,

        Duration,

        SmoothStart,

        SmoothEnd,

        BounceEnd,
    }
    public enum ShapeBoxProperty
    {
        Left,

        Top,

        Width,

        Height,
    }
    #endregion
    #region 缓动函数
    /// <summary>
    ///     设定缓动函数的类型。
    /// </summary>
    /// <param name="value"> 输入值（0~1）。 </param>
    /// <param name="mode"> 输出模式。 </param>
    /// <param name="type"> 缓动曲线类型。 </param>
    /// <returns> 映射后的值（0~1）。 </returns>
    public static float EasingFunction(float value, EasingType type, EasingMode2 mode)
    {
        // EaseOut returns the curve unchanged, and EaseIn mirrors it as 1 − f(1 − v), so
        // Exponential at 0.5 gives 1 − 0.0625 = 0.9375. For EaseInEaseOut the input is doubled,
        // and while it stays below 1 the curve result is halved, e.g. Linear at 0.25 gives 0.25.
        switch (mode)
        {
            default:
                return 0.5f * (1 - t_GetMapValue(2 - value, type)) + 0.5f;
            case EasingMode2.EaseOut:
                return t_GetMapValue(value, type);
            case EasingMode2.EaseIn:
                value = 1 - value;
                return 1 - t_GetMapValue(value, type);
            case EasingMode2.EaseInEaseOut:
                value = value * 2;
                return value < 1 ? t_GetMapValue(value, type) / 2 : 1 - t_GetMapValue(2 - value, type) / 2;
        }
    }

    /// <summary>
    ///     控制缓动函数为指定类型。
    /// </summary>
    /// <param name="value"> 原始值（0~1）。 </param>
    /// <param name="type"> 缓动类型。 </param>
    /// <returns> 映射后的值（0~1）。 </returns>
    private static float t_GetMapValue(float value, EasingType type)
    {
        if (s_random == null)
            s_random = new Random();
        // Any type not listed falls back to the identity, the same as Linear.
        return type switch
        {
            EasingType.Linear => value,
            EasingType.Exponential => value * value * value * value,
            EasingType.Lottery => (float)s_random.NextDouble(),
            EasingType.Lasting => (float)-(Math.Pow(2, 10 * (value - 1)) * Math.Sin((value - 1.075) * 6.283 / 0.3)),
            _ => value,
        };
    }
    #endregion
    private static Random s_random;
    #region 动画效果获得组
    /// <summary>
    /// Passing true turns every call to this method into a compile error rather than a warning.
    /// </summary>
    [Obsolete("获得图形效果对。，需要迁移至核心库。", true)]
    public static IEnumerable<ShapeEffectsPair> BuildShapeEffectPairs(IEnumerable<Effect> effects, IEnumerable<Shape> shapes)
    {
        // Keyed by the shapes passed in, so only those shapes can appear in the result.
        Dictionary<Shape, List<Effect>> map = new Dictionary<Shape, List<Effect>>();
        foreach (Shape item in shapes)
        {
            // Add throws ArgumentException if the same shape is listed twice.
            map.Add(item, new List<Effect>());
        }
        foreach (Effect item2 in effects)
        {
            Shape shape = item2.Shape;
            // Effects whose shape isn't in the list are dropped.
            if (map.ContainsKey(shape))
            {
                map[shape].Add(item2);
            }
        }
        List<ShapeEffectsPair> list = new List<ShapeEffectsPair>();
        foreach (KeyValuePair<Shape, List<Effect>> item3 in map)
        {
            // Shapes with no effects get no pair, so every returned pair has at least one effect,
            // which GetPairTiming relies on.
            if (item3.Value.Count > 0)
            {
                list.Add(new ShapeEffectsPair
                {
                    Shape = item3.Key,
                    Effects = new List<Effect>(item3.Value),
                });
            }
        }
        return list;
    }
    #endregion
    #region 动画效果获得组的读取和设置（同步等均分），需要迁移至核心库。
    /// <summary>
    ///     读取动画效果时间信息。
    /// </summary>
    /// <param name="effect"> 源。 </param>
    /// <param name="field"> 类型。 </param>
    /// <returns> 读取。 </returns>
    private static float GetEffectTiming(Effect effect, EffectTimingField field)
    {
        // A field value outside the enum reads as 0.
        return field switch
        {
            EffectTimingField.Delay => effect.Timing.TriggerDelayTime,
            EffectTimingField.Duration => effect.Timing.Duration,
            EffectTimingField.SmoothStart => effect.Timing.Accelerate,
            EffectTimingField.SmoothEnd => effect.Timing.Decelerate,
            EffectTimingField.BounceEnd => effect.Timing.BounceEndIntensity,
            _ => 0,
        };
    }
    /// <summary>
    ///     读取动画效果时间信息。
    /// </summary>
    /// <param name="pair"> 源。 </param>
    /// <param name="field"> 类型。 </param>
    /// <returns> 读取。 </returns>
    private static float GetPairTiming(ShapeEffectsPair pair, EffectTimingField field)
    {
        // A pair is represented by its first effect only, and the other effects' values are not
        // read. An empty Effects list makes First throw InvalidOperationException.
        return field switch
        {
            EffectTimingField.Delay => pair.Effects.First().Timing.TriggerDelayTime,
            EffectTimingField.Duration => pair.Effects.First().Timing.Duration,
            EffectTimingField.SmoothStart => pair.Effects.First().Timing.Accelerate,
            EffectTimingField.SmoothEnd => pair.Effects.First().Timing.Decelerate,
            EffectTimingField.BounceEnd => pair.Effects.First().Timing.BounceEndIntensity,
            _ => 0,
        };
    }

    /// <summary>
    ///     设置动画时间信息。
    /// </summary>
    /// <param name="effect"> 源。 </param>
    /// <param name="field"> 类型。 </param>
    /// <param name="value"> 要赋的值。 </param>
    private static void SetEffectTiming(Effect effect, EffectTimingField field, float value)
    {
        // Delay and duration are only floored at 0, while smoothing and bounce are limited to 0–1.
        // For SmoothStart, −0.3 becomes 0 and 1.5 becomes 1, but for Duration 1.5 stays 1.5. An
        // unknown field writes nothing.
        switch (field)
        {
            case EffectTimingField.Delay:
                {
                    effect.Timing.TriggerDelayTime = Math.Max(value, 0);
                    break;
                }
            case EffectTimingField.Duration:
                {
                    effect.Timing.Duration = Math.Max(0, value);
                    break;
                }
            case EffectTimingField.SmoothStart:
                {
                    effect.Timing.Accelerate = Clamp(0, 1, value);
                    break;
                }
            case EffectTimingField.SmoothEnd:
                {
                    effect.Timing.Decelerate = Clamp(0, 1, value);
                    break;
                }
            case EffectTimingField.BounceEnd:
                {
                    effect.Timing.BounceEndIntensity = Clamp(0, 1, value);
                    break;
                }
        }
    }

    /// <summary>
    ///     设置动画时间信息。
    /// </summary>
    /// <param name="pair"> 源。 </param>
    /// <param name="field"> 类型。 </param>
    /// <param name="value"> 要赋的值。 </param>
    private static void SetPairTiming(ShapeEffectsPair pair, EffectTimingField field, float value)
    {
        // Every effect of the pair receives the same value, so a pair's effects stay in step.
        foreach (Effect item in pair.Effects)
        {
            SetEffectTiming(item, field, value);
        }
    }

    /// <summary>
    ///     限制范围。
    /// </summary>
    /// <param name="min"> 起始。 </param>
    /// <param name="max"> 结束。 </param>
    /// <param name="value"> 要赋的值。 </param>
    /// <returns> 范围限制后的值。 </returns>
    private static float Clamp(float min, float max, float value)
    {
        return Math.Max(0, Math.Min(1, value));
    }
    /// <summary>
    ///     将第一个动画之后的动画时间依次递增设置。
    /// </summary>
    /// <param name="effects"> 目标动画集合。 </param>
    /// <param name="step"> 每一步增加的值。 </param>
    /// <param name="field"> 属性设置类型。 </param>
    public static void DistributeEffectTiming(IEnumerable<Effect> effects, float step, EffectTimingField field)
    {
        float first = GetEffectTiming(effects.First(), field);

        int i = 0;
        // The first effect keeps its value and the k-th one after it gets step × k, replacing its
        // old value rather than adding to it. With step 0.5 and four effects the result is
        // unchanged, 0.5, 1.0, 1.5, and the last becomes 1 for smoothing or bounce fields. The
        // sequence is enumerated twice, and an empty one makes First throw.
        foreach (Effect effect in effects.Skip(1))
        {
            i++;
            SetEffectTiming(effect, field, step * i);
        }
    }
    /// <summary>
    ///     将第一组之后的动画时间依次递增设置。
    /// </summary>
    /// <param name="pairs"> 目标动画集合。 </param>
    /// <param name="step"> 每一步增加的值。 </param>
    /// <param name="field"> 属性设置类型。 </param>
    public static void DistributePairTiming(IEnumerable<ShapeEffectsPair> pairs, float step, EffectTimingField field)
    {
        float first = GetPairTiming(pairs.First(), field);

        int i = 0;
        // The same scheme applies per pair: with step 2 and three pairs, all of the second pair's
        // effects get 2 and the third's get 4, while the first pair is left alone.
        foreach (ShapeEffectsPair pair in pairs.Skip(1))
        {
            i++;
            SetPairTiming(pair, field, step * i);
        }
    }
    #endregion
    #region 组计算
    /// <summary>
    ///     对动画效果的指定时间属性依次递增设置。
    /// </summary>
    /// <param name="effects"> 目标动画集合。 </param>
    /// <param name="step"> 每一步增加的值。 </param>
    /// <param name="field"> 属性设置类型。 </param>
    public static void SpreadEffectTiming(IEnumerable<Effect> effects, float step, EffectTimingField field)
    {
        // Fewer than two effects leaves nothing to distribute, and the check also keeps
        // DistributeEffectTiming from calling First on an empty sequence.
        if (effects == null || effects.Count() < 2)
            return;

        DistributeEffectTiming(effects, step, field);
    }

    /// <summary>
    ///     对动画效果的全部时间属性依次递增设置。
    /// </summary>
    /// <param name="effects"> 目标动画集合。 </param>
    /// <param name="step"> 每一步增加的值。 </param>
    public static void SpreadAllEffectTiming(IEnumerable<Effect> effects, float step)
    {
        if (effects == null || effects.Count() < 2)
            return;

        // The same step goes to all five fields, so with step 0.5 the third effect gets delay and
        // duration 1.0 and also smoothing and bounce 1.0.
        for (int i = 0; i < 5; i++)
        {
            EffectTimingField attrIndex = (EffectTimingField)i;
            DistributeEffectTiming(effects, step, attrIndex);
        }
    }

    /// <summary>
    ///     对图形效果组的指定时间属性依次递增设置。
    /// </summary>
    /// <param name="pairs"> 目标动画集合。 </param>
    /// <param name="step"> 每一步增加的值。 </param>
    /// <param name="field"> 属性设置类型。 </param>
    public static void SpreadPairTiming(IEnumerable<ShapeEffectsPair> pairs, float step, EffectTimingField field)
    {
        if (pairs == null || pairs.Count() < 2)
            return;

        DistributePairTiming(pairs, step, field);
    }

    /// <summary>
    ///     对图形效果组的全部时间属性依次递增设置。
    /// </summary>
    /// <param name="pairs"> 目标动画集合。 </param>
    /// <param name="step"> 每一步增加的值。 </param>
    public static void SpreadAllPairTiming(IEnumerable<ShapeEffectsPair> pairs, float step)
    {
        if (pairs == null || pairs.Count() < 2)
            return;

        for (int i = 0; i < 5; i++)
        {
            EffectTimingField attrIndex = (EffectTimingField)i;
            DistributePairTiming(pairs, step, attrIndex);
        }
    }

    /// <summary>
    ///     按缓动曲线在首尾之间插值设置指定时间属性。
    /// </summary>
    /// <param name="pairs"> 目标动画集合。 </param>
    /// <param name="field"> 属性设置类型。 </param>
    /// <param name="type"> 缓动类型。 </param>
    /// <param name="mode"> 缓动模式。 </param>
    public static void InterpolatePairTiming(IEnumerable<ShapeEffectsPair> pairs, EffectTimingField field, EasingType type, EasingMode2 mode)
    {
        // Both endpoints are read before anything is written, so rewriting the first pair in the
        // loop can't shift them.
        float start = GetPairTiming(pairs.First(), field);
        float end = GetPairTiming(pairs.Last(), field);

        int i = 0;
        // Needs at least two pairs so that total − 1 isn't zero. InterpolateAllPairTiming checks
        // this but this method does not, and an empty sequence makes First throw.
        int total = pairs.Count();
        foreach (ShapeEffectsPair effect in pairs)
        {
            // Pair i gets start + (end − start) × curve(i / (total − 1)). With start 0, end 2 and
            // five pairs, Linear EaseOut gives 0, 0.5, 1, 1.5, 2, while Exponential EaseOut gives
            // the second pair about 0.0078 (0.25⁴ × 2).
            SetPairTiming(effect, field, start + (end - start) * EasingFunction((1f * i / (total - 1)), type, mode));

            i++;
        }
    }

    /// <summary>
    ///     按缓动曲线在首尾之间插值设置全部时间属性。
    /// </summary>
    /// <param name="pairs"> 目标动画集合。 </param>
    /// <param name="type"> 缓动类型。 </param>
    /// <param name="mode"> 缓动模式。 </param>
    public static void InterpolateAllPairTiming(IEnumerable<ShapeEffectsPair> pairs, EasingType type, EasingMode2 mode)
    {
        if (pairs == null || pairs.Count() < 2)
            return;

        // Each field is interpolated between its own first and last values, one field at a time.
        for (int i = 0; i < 5; i++)
        {
            EffectTimingField attrIndex = (EffectTimingField)i;
            InterpolatePairTiming(pairs, attrIndex, type, mode);
        }
    }
    #endregion
}
