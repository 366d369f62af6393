/*
 * One shape as the point masks see it: its rectangle on the screen (translated by the session
 * mask connector) and the same rectangle in slide canvas coordinates.
 */
using IxtaVan.Core.Model;

namespace ShapeGroups
{
    internal class EmptyHolder
    {
        public RectInfo ScreenRect;

        public RectInfo CanvasRect;
    }
}
