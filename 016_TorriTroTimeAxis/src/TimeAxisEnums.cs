/*
 * The small enums the timeline controls share: effect kinds, drag and mouse states, wallpaper
 * kinds and the spin controls' value kinds.
 */
namespace TorriTro.TimeAxis
{
    /// <summary>
    /// The kind of an XNode's block: XEffect maps its abstract type code to the first five, XGroup
    /// is Group.
    /// </summary>
    public enum EffectControlDefaultType
    {
        None,
        Enter,
        Emplasis,
        Exit,
        Path,
        Group,
    }

    public enum DragState
    {
        Start,
        Draging,
        Complete,
    }

    public enum WallpaperType
    {
        None,
        Video,
        Image,
    }

    public enum MouseWatcherDragDirectionEnum
    {
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// The screen edge the cursor is moved to when a drag runs off the other edge.
    /// </summary>
    public enum ScreenJumpToEnum
    {
        Start,
        End,
    }

    public enum MouseEnterLeaveEnum
    {
        Enter,
        Leave,
    }

    public enum MouseDownOperationEnum
    {
    }

    /// <summary>
    /// The stage of a frame selection drag; Normal, the default, means no drag is running.
    /// </summary>
    public enum MouseDownStateEnum
    {
        Normal,
        Moving,
        Done,
    }

    /// <summary>
    /// Which selection thumb is being dragged while the pointer is outside the track area.
    /// </summary>
    public enum DragOutAreaType
    {
        None,
        Left,
        Right,
        Main,
    }

    /// <summary>
    /// How a spin control shows its value: a plain number or seconds as time.
    /// </summary>
    public enum SpinValueEnum
    {
        Number,
        TimeSpan,
    }

    /// <summary>
    /// What the current effect range holds: Unknown before it is worked out, plain rows, children
    /// of one group, or a mix.
    /// </summary>
    public enum EffectRangeUnityEnum
    {
        Unknown,
        Normal,
        GroupChild,
        Mixed,
    }
}
