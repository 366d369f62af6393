/*
 * The animation categories the library shows for an effect: the four PowerPoint kinds and custom.
 */
namespace IxtaVan.Desktop.ViewModels.Anyi
{
    public enum AdvancedNativeAnimTypeEnum
    {
        Enter,
        Emphasis,
        Exit,
        Path,
        Custom,
    }
}
