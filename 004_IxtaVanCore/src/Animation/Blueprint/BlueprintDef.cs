/*
 * Maps blueprint table column headers, each matched by several aliases, to animation settings.
 * BlueprintTimelineHeaders holds timing columns whose handlers calculate a cell's expression and
 * write the result into an Effect's Timing. BlueprintPropertyHeaders holds shape property columns.
 * Each registry's static constructor fills Headers and an alias set: IsValid checks the set, and
 * Get or TryGet resolve a name to its header. A BlueprintPropertyHeader builds one custom effect
 * per record, animating its column from the previous record's value, or from InitExpression for
 * the first record, to the current value.
 */
using IxtaVan.Core.Helper;
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Core.Animation.Blueprint;

public static class BlueprintTimelineHeaders
{
    public static readonly BlueprintTimelineHeader Duration = new("Duration", "时长", "持续时间", "Dur");
    public static readonly BlueprintTimelineHeader SmoothStart = new("SmoothStart", "平滑开始", "Accel", "Accelerate");
    public static readonly BlueprintTimelineHeader SmoothEnd = new("SmoothEnd", "平滑结束", "decel", "Decelerate");
    public static readonly BlueprintTimelineHeader BounceEnd = new("BounceEnd", "弹跳结束", "弹跳", "Bounce");
    public static readonly BlueprintTimelineHeader Repeat = new("Repeat", "重复", "循环");
    public static readonly BlueprintTimelineHeader Reverse = new("Reverse", "翻转", "自动翻转");

    public static List<BlueprintTimelineHeader> Headers = new();
    /// <summary>
    /// Static field initializers run before this body, including _aliaHashSet declared further
    /// down, so the headers and the set already exist here.
    /// </summary>
    static BlueprintTimelineHeaders()
    {
        Headers.AddRange([Duration, SmoothStart, SmoothEnd, BounceEnd, Repeat, Reverse]);
        foreach (var header in Headers)
        {
            foreach (var alia in header.Alias)
            {
                _aliaHashSet.Add(alia);
            }
        }
        // Each numeric handler calculates the cell text when it is invoked and writes the result
        // into the effect's Timing. A cell that fails to calculate leaves that timing value
        // unchanged.
        Duration.SetHandler(CreateSetValueHandle(static (eff, value) => eff.Timing.Duration = value));
        SmoothStart.SetHandler(CreateSetValueHandle(static (eff, value) => eff.Timing.Accelerate = value));
        SmoothEnd.SetHandler(CreateSetValueHandle(static (eff, value) => eff.Timing.Decelerate = value));
        BounceEnd.SetHandler(CreateSetValueHandle(static (eff, value) => eff.Timing.BounceEndIntensity = value));
        Repeat.SetHandler(CreateSetValueHandleInt(static (eff, value) => eff.Timing.RepeatCount = value));
        // Reverse is parsed as a boolean, not as an expression. bool.TryParse ignores case, so
        // "TRUE" sets msoTrue, while "1" or "yes" fails and leaves AutoReverse unchanged.
        Reverse.SetHandler(
        static (eff, value) =>
        {
            if (!bool.TryParse(value, out var flag))
            {
                return;
            }
            eff.Timing.AutoReverse = flag ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        });
    }

    /// <summary>
    /// Wraps a float setter as a string handler. The expression is calculated on every invocation,
    /// cast to float, and passed on only if TryCalculate succeeds.
    /// </summary>
    private static Action<Effect, string>? CreateSetValueHandle(Action<Effect, float> effectHandler)
    {
        return new Action<Effect, string>((eff, exp) =>
        {
            if (!CalculateHelper.TryCalculate(exp, out var value))
            {
                return;
            }
            effectHandler.Invoke(eff, (float)value);
        });
    }

    /// <summary>
    /// Integer variant used for RepeatCount; the cast to int drops any fractional part of the
    /// calculated result.
    /// </summary>
    private static Action<Effect, string>? CreateSetValueHandleInt(Action<Effect, int> effectHandler)
    {
        return new Action<Effect, string>((eff, exp) =>
        {
            if (!CalculateHelper.TryCalculate(exp, out var value))
            {
                return;
            }
            effectHandler.Invoke(eff, (int)value);
        });
    }

    /// <summary>
    /// The set uses the default comparer, so IsValid matches aliases case-sensitively while Get
    /// ignores case. For example, "dur" fails IsValid, yet Get("dur") returns Duration.
    /// </summary>
    private static HashSet<string> _aliaHashSet = new();
    public static bool IsValid(string? name)
    {
        if (string.IsNullOrWhiteSpace(name)) return false;
        return _aliaHashSet.Contains(name);
    }

    /// <summary>
    /// Throws when no alias matches. Any name that IsValid accepts is always found here, because
    /// the case-insensitive comparison also matches exact aliases.
    /// </summary>
    public static BlueprintTimelineHeader Get(string name)
    {
        foreach (var header in Headers)
        {
            foreach (var alia in header.Alias)
            {
                if (string.Equals(alia, name, StringComparison.OrdinalIgnoreCase))
                {
                    return header;
                }
            }
        }
        throw new NullReferenceException($"{nameof(BlueprintTimelineHeaders)}.{nameof(Get)}: 无法找到 {name} 对应的标题头");
    }
}

/// <summary>
/// Alias registry for shape property columns. Its static constructor attaches no setters, so a
/// header's Build writes no values until SetSetter has been called on that header.
/// </summary>
public static class BlueprintPropertyHeaders
{
    public static readonly BlueprintPropertyHeader X = new("X", "PPT_X", "PPTX", "#PPT_X", "#PPTX", "X坐标", "横坐标");
    public static readonly BlueprintPropertyHeader Y = new("Y", "PPT_Y", "PPTY", "#PPT_Y", "#PPTY", "Y坐标", "纵坐标");
    public static readonly BlueprintPropertyHeader H = new("H", "HEIGHT", "SV", "SY", "SCALEV", "SCALEY", "PPT_H", "PPTH", "#PPT_H", "#PPTH", "高度", "垂直缩放", "竖直缩放", "纵向缩放");
    public static readonly BlueprintPropertyHeader W = new("W", "WIDTH", "SH", "SX", "SCALEH", "SCALEX", "PPT_W", "PPTW", "#PPT_W", "#PPTW", "宽度", "水平缩放", "横向缩放");
    public static readonly BlueprintPropertyHeader R = new("R", "ROTATE", "ROTATION", "ANGLE", "ROT", "ANG", "PPT_R", "PPT_A", "PPTR", "PPTA", "#PPT_R", "#PPT_A", "#PPTR", "#PPTA", "旋转", "角度");

    public static List<BlueprintPropertyHeader> Headers = new();
    static BlueprintPropertyHeaders()
    {
        Headers.AddRange([X, Y, H, W, R]);
        foreach (var header in Headers)
        {
            foreach (var alia in header.Alias)
            {
                _aliaHashSet.Add(alia);
            }
        }
    }

    private static Action<Effect, string, BuildContext>? CreateSetValueHandle(Action<Effect, float, BuildContext> effectHandler)
    {
        return new Action<Effect, string, BuildContext>((eff, exp, context) =>
        {
            if (!CalculateHelper.TryCalculate(exp, out var value))
            {
                return;
            }
            effectHandler.Invoke(eff, (float)value, context);
        });
    }

    private static HashSet<string> _aliaHashSet = new();
    public static bool IsValid(string? name)
    {
        if (string.IsNullOrWhiteSpace(name)) return false;
        return _aliaHashSet.Contains(name);
    }

    public static BlueprintPropertyHeader Get(string name)
    {
        foreach (var header in Headers)
        {
            foreach (var alia in header.Alias)
            {
                if (string.Equals(alia, name, StringComparison.OrdinalIgnoreCase))
                {
                    return header;
                }
            }
        }
        throw new NullReferenceException($"{nameof(BlueprintPropertyHeaders)}.{nameof(Get)}: 无法找到 {name} 对应的标题头");
    }

    /// <summary>
    /// Turns Get's exception into a logged warning and a null result, so an unknown name returns
    /// null instead of throwing.
    /// </summary>
    public static BlueprintPropertyHeader? TryGet(string name)
    {
        try
        {
            return Get(name);
        }
        catch (Exception ex)
        {
            Logger.Warn($"{nameof(BlueprintPropertyHeaders)}.{nameof(TryGet)}: {ex}");
            return null;
        }
    }
}

public class BlueprintPropertyHeader : BlueprintHeader
{
    /// <summary>
    /// Start expression used only for the record at index 0, which has no earlier record to animate
    /// from.
    /// </summary>
    public string? InitExpression { get; set; }

    public BlueprintPropertyHeader()
    {
    }

    public BlueprintPropertyHeader(params string[] names) : base(names)
    {
    }

    /// <summary>
    /// Reads this column's cell through def.Index in the current record and in the previous one. It
    /// adds a custom effect only if both cells calculate; otherwise it returns null and leaves the
    /// sequence untouched.
    /// </summary>
    public Effect? Build(BlueprintPropertyHandleArguments args)
    {
        var def = args.Def;
        var index = args.RecordIndex;

        BlueprintRecordGroup? original = null;
        if (index > 0)
        {
            original = args.Blueprint.Records[index - 1];
        }
        var current = args.Blueprint.Records[index];

        var originalExp = InitExpression;
        if (original != null)
        {
            originalExp = original.Items[def.Index].Expression;
        }
        var currentExp = current.Items[def.Index].Expression;

        // Both expressions are calculated before either result is checked. If the X cells
        // calculate to 100 in record 0 and 200 in record 1, building record 1 passes 100 and 200
        // to the setter.
        var originRes = CalculateHelper.TryCalculate(originalExp, out var originValue);
        var res = CalculateHelper.TryCalculate(currentExp, out var value);
        if (!originRes)
        {
            return null;
        }

        if (!res)
        {
            return null;
        }

        // With-previous trigger, so this effect starts together with the effect before it rather
        // than on a click.
        var effect = args.Sequence.AddEffect(
                        args.Shape,
                        MsoAnimEffect.msoAnimEffectCustom,
                        MsoAnimateByLevel.msoAnimateLevelNone,
                        Microsoft.Office.Interop.PowerPoint.MsoAnimTriggerType.msoAnimTriggerWithPrevious);
        _buildEffectHandler?.Invoke(effect);
        effect.Behaviors[1].Delete(); // 稍稍删除一点自定义的注入型的东西
        // Receives start and end as floats. If no setter was registered, the effect is still
        // returned, with no values written.
        _setValueHandler?.Invoke(effect, (float)originValue, (float)value);

        return effect;
    }

    private Action<Effect, float, float>? _setValueHandler;
    /// <summary>
    /// Returns this for chaining; calling it again replaces the earlier setter.
    /// </summary>
    public BlueprintPropertyHeader SetSetter(Action<Effect, float, float> handler)
    {
        _setValueHandler = handler;
        return this;
    }

    private Func<Effect, float>? _getValueHandler;
    public BlueprintPropertyHeader SetGetter(Func<Effect, float> handler)
    {
        _getValueHandler = handler;
        return this;
    }

    private Action<Effect>? _buildEffectHandler;
}
