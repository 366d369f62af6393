/*
 * The kind of a notice: it picks the toast's and dialog's icon and colour.
 */
namespace IxtaVan.Desktop.Notification
{
    public enum NotifyLevelEnum
    {
        Unknown,
        Normal,
        Warn,
        Error,
        Info,
    }
}
