/*
 * Marker for the host's home screen handed to plugins through IHost.Home (the desktop's
 * HomeViewModel implements it).
 */
namespace IxtaVan.Core.Plugin;

public interface IHome
{
}
