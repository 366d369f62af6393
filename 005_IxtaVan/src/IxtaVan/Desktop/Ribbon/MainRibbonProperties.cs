/*
 * Constants for the main ribbon: a version string and an ID.
 */
namespace IxtaVan.Desktop.Ribbon;
public static class MainRibbonProperties
{
    public const string Version = "2.0.0.1";
    public const string ID = "DORLATRA_MAIN";
}
