/*
 * Both members are marked obsolete as errors, so any reference fails to compile; the raiser also
 * throws if reached.
 */
namespace IxtaVan.Desktop.IPC;

using System;

public static class GlobalMessager
{
    [Obsolete("禁止使用GlobalMessager进行动画库和时间轴的通信，请使用 EffectLibraryToTimelineEventSource", true)]
    public static event EventHandler<string> OnAddedEffect;

    [Obsolete("禁止使用GlobalMessager进行动画库和时间轴的通信，请使用 EffectLibraryToTimelineEventSource", true)]
    public static void RaiseAddedEffect()
    {
        throw new Exception("禁止使用GlobalMessager进行动画库和时间轴的通信，请使用 EffectLibraryToTimelineEventSource");
    }
}
