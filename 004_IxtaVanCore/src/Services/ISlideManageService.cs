/*
 * Finds slides by ID and navigates to them, optionally naming a presentation and shape IDs.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Core.Services;

public interface ISlideManageService
{
    bool TryGetSlideByID(int targetId, out Slide resultSlide);

    void GotoID(int targetId);
    void GotoID(string presName, int targetId);
    void GotoID(string presName, int targetId, int[] shapeIdList);
}
