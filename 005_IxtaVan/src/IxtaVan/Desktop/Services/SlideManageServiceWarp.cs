/*
 * Implements ISlideManageService by forwarding slide lookup and navigation to the static
 * SlideHelper, adding no state or checks of its own.
 */
using IxtaVan.Core.Services;
using IxtaVan.Core.Utils;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Desktop.Services
{
    public class SlideManageServiceWarp : ISlideManageService
    {
        public bool TryGetSlideByID(int targetId, out Slide resultSlide)
        {
            return SlideHelper.TryGetSlideByID(targetId, out resultSlide);
        }

        public void GotoID(int targetId)
        {
            SlideHelper.GotoID(targetId);
        }
        public void GotoID(string presName, int targetId)
        {
            SlideHelper.GotoID(presName, targetId);
        }
        /// <summary>
        /// The three GotoID overloads differ only in what they pass on: the slide ID alone, a
        /// presentation name too, or also a list of shape IDs.
        /// </summary>
        public void GotoID(string presName, int targetId, int[] shapeIdList)
        {
            SlideHelper.GotoID(presName, targetId, shapeIdList);
        }
    }
}
