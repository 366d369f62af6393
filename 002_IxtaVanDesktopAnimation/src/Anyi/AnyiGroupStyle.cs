/*
 * Holds a decorator resource used to style a group.
 */
namespace IxtaVan.Desktop.Animation.Anyi
{
    public class AnyiGroupStyle
    {
        public PackResource Decorator { get; set; }
    }
}
