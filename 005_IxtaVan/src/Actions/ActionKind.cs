/*
 * What a GroupDefinition notice asks for or tells about, as raised through the shared weak event
 * source by the ribbon commands, the animation library and the delay page, and read by the timeline.
 * The senders name the request by what they did; each of those names is the timeline action it asks
 * for (TimelineS2 handles Apply, Refresh, Restore and Select).
 */
namespace NotifyKind
{
    public enum ActionKind
    {
        None,
        Apply,
        Refresh,
        Restore,
        Select,
        // The library asks for the shapes' effects to be grouped; the timeline fills Groups.
        GetEffectedSFSummary = Apply,
        RefreshEffect = Refresh,
        // The delay page changed timings in place: redraw.
        UpdateTimeRange = Refresh,
        // The delay page sends its final groups: reload and reselect them.
        ApplyEffectDelayExData = Restore,
        // Effects were pasted onto the slide: reload the sequence.
        TaskFinished = Restore,
        Selected = Select,
    }
}
