/*
 * Holds the icon resource used to style a pack.
 */
namespace IxtaVan.Desktop.Animation.Anyi
{
    public class AnyiPackStyle
    {
        public PackResource Icon { get; set; }
    }
}
