/*
 * Static class with no state and no members.
 */
namespace IxtaVan.Desktop.Service;

public static class NotifyIconService
{
}
