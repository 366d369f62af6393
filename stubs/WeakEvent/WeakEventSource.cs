/*
 * Stand-in for the WeakEvent package, which no registry serves here (the base of 005's
 * LazyWeakEventSource). An event source that holds its handlers weakly: a handler whose target object has been
 * collected is dropped at the next Raise, so subscribing does not keep the subscriber alive.
 * Static handlers are held as they are.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace WeakEvent;

public class WeakEventSource<TEventArgs>
{
    private readonly object _lock = new object();

    private readonly List<(WeakReference Target, MethodInfo Method, EventHandler<TEventArgs> Static)> _handlers = new();

    public void Subscribe(EventHandler<TEventArgs> handler)
    {
        if (handler is null) return;
        lock (_lock)
        {
            foreach (var d in handler.GetInvocationList())
            {
                if (d.Target is null)
                    _handlers.Add((null, d.Method, (EventHandler<TEventArgs>)d));
                else
                    _handlers.Add((new WeakReference(d.Target), d.Method, null));
            }
        }
    }

    public void Unsubscribe(EventHandler<TEventArgs> handler)
    {
        if (handler is null) return;
        lock (_lock)
        {
            foreach (var d in handler.GetInvocationList())
            {
                int i = _handlers.FindIndex(h => h.Method == d.Method
                    && (h.Target is null ? d.Target is null : ReferenceEquals(h.Target.Target, d.Target)));
                if (i >= 0) _handlers.RemoveAt(i);
            }
        }
    }

    public void Raise(object sender, TEventArgs args)
    {
        var calls = new List<Action>();
        lock (_lock)
        {
            _handlers.RemoveAll(h => h.Target is not null && !h.Target.IsAlive);
            foreach (var h in _handlers)
            {
                if (h.Static is not null)
                {
                    var s = h.Static;
                    calls.Add(() => s(sender, args));
                }
                else if (h.Target.Target is { } target)
                {
                    var m = h.Method;
                    calls.Add(() => m.Invoke(target, new object[] { sender, args }));
                }
            }
        }
        foreach (var call in calls)
            call();
    }
}
