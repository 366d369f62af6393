/*
 * Timing column header whose Invoke passes an effect and a cell expression to the handler given to
 * SetHandler.
 */
using System;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Core.Animation.Blueprint;

public class BlueprintTimelineHeader : BlueprintHeader
{
    public BlueprintTimelineHeader()
    {
    }

    public BlueprintTimelineHeader(params string[] names) : base(names)
    {
    }

    public BlueprintHeader SetHandler(Action<Effect, string> effectHandler)
    {
        _effectHanlder = effectHandler;
        return this;
    }

    /// <summary>
    /// Does nothing if no handler has been set.
    /// </summary>
    public void Invoke(Effect effect, string expression)
    {
        _effectHanlder?.Invoke(effect, expression);
    }

    private Action<Effect, string>? _effectHanlder;
}
