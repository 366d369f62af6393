/*
 * A pack of the extended kind, which the pack XML may name in place of AnyiPack.
 */
namespace IxtaVan.Desktop.Animation.Anyi.Pack
{
    public class AnyiPackX : AnyiPack
    {
    }
}
