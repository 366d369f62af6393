/*
 * Enumerations and a settings contract for adding effects: trigger mode, add or replace mode, edit
 * mode and word mode, plus an ID, a default group ID and a widget path.
 */
namespace IxtaVan.Core.Plugin;

public enum EffectTriggerMode
{
    Default,
    OnClick,
    AfterPrevious,
}

public enum EffectAddMode
{
    Default,
    Cover,
    AfterPrevious,
    ManualClick,
}

public enum EffectEditMode
{
    Default,
    DoEdit,
}

public enum EffectTriggerWordMode
{
    Default,
    ByCharacter,
    ByParagraph,
}

public interface IEffectSetting
{
    string ID { get; }

    EffectTriggerMode TriggerMode { get; set; }

    EffectAddMode AddMode { get; set; }

    EffectEditMode EditMode { get; set; }

    EffectTriggerWordMode WordMode { get; set; }

    string DefaultGroupID { get; set; }

    #region primitive type
    string WidgetPath { get; set; }
    #endregion
}
