/*
 * Holds the adjustable working values for applying effects from the library and the timeline.
 * These are the start-time offsets, durations and delay modes, plus filters and appearance values
 * for the rectangle-selection mask and nested video, PDF and effect settings. Every field is
 * public and mutable, with its default set inline.
 */
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.UserControls;

namespace IxtaVan.Desktop.Model;

public class AnImTemp
{
    public double TempLibDeltaStartTime = 0;
    /// <summary>
    /// Library and timeline durations both default to 1, and start offsets default to 0.
    /// </summary>
    public double TempLibDeltaStartDuration = 1;
    public EffectLibraryApplyDelayMode TempLibApplyDelayMode=EffectLibraryApplyDelayMode.Regular;
    public double TempTimelineDeltaStartTime = 0;
    public OptionUserControlApplyDelayMode TempTimelineApplyDelayMode=OptionUserControlApplyDelayMode.DelayRegular;
    public double TempTimelineDeltaStartDuration = 1;

    public XSequenceCache XSequenceCache=new XSequenceCache();

    public float RectSelectionMaskVisualContextMenuOffset = 0f;

    public float RectSelectionMaskVisualRadius = 30f;

    /// <summary>
    /// The selection mask filter bounds default to a 0 to 2000 range for both width and height.
    /// </summary>
    public double RectSelectionMaskFilterMinWidth=0;

    public double RectSelectionMaskFilterMinHeight=0;

    public double RectSelectionMaskFilterMaxWidth=2000;

    public double RectSelectionMaskFilterMaxHeight=2000;

    public VideoTemp VideoConfig = new VideoTemp();

    public PDFTemp PDFConfig = new PDFTemp();

    public EffectSetting EffectSetting=new EffectSetting();
}
