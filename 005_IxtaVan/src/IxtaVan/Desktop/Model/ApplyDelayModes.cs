/*
 * How batch timing spreads delays (and durations) over the effects: the library's delay page and
 * the timeline's option panel each keep their last choice in AnImTemp.
 */
namespace IxtaVan.Desktop.Pages
{
    public enum EffectLibraryApplyDelayMode
    {
        Regular,
        Delta,
        Rnd,
        Ava,
    }
}

namespace IxtaVan.Desktop.UserControls
{
    public enum OptionUserControlApplyDelayMode
    {
        None,
        DelayRegular,
        DelayDelta,
        DelayRnd,
        DelayAva,
        DurRegular,
        DurRnd,
        ScaleBoth,
        ScaleDelay,
        ScaleDur,
    }
}
