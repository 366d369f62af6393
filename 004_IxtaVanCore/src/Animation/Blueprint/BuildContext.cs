/*
 * Carries the page width and height for building blueprint effects.
 */
namespace IxtaVan.Core.Animation.Blueprint
{
    public class BuildContext
    {
        public double PageWidth { get; set; }

        public double PageHeight { get; set; }
    }
}
