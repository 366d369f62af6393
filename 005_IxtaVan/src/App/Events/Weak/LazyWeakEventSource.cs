/*
 * Gives one shared weak event source per type argument, created on the first GetInstance call,
 * whose handlers don't keep their subscribers alive.
 */
using System;
using Events;
using WeakEvent;

namespace App.Events.Weak;

internal class LazyWeakEventSource<T> : WeakEventSource<ValueEventArgs<T>>
{
    public static Lazy<LazyWeakEventSource<T>> lazyInstance;

    public static LazyWeakEventSource<T> GetInstance()
    {
        return lazyInstance.Value;
    }

    static LazyWeakEventSource()
    {
        lazyInstance = new Lazy<LazyWeakEventSource<T>>();
    }
}
