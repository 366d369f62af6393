namespace IxtaVan.Theme.Controls.SpinControl
{
    /// <summary>
    /// How a spin control shows its value: a plain number or seconds as time.
    /// </summary>
    public enum SpinValueEnum
    {
        Number,
        TimeSpan,
    }

    /// <summary>
    /// The screen edge the cursor is moved to when a drag runs off the other edge.
    /// </summary>
    public enum ScreenJumpToEnum
    {
        Start,
        End,
    }

    public enum MouseWatcherDragDirectionEnum
    {
        Horizontal,
        Vertical,
    }
}
