/*
 * Lets plugins show a slide mask by forwarding to WindowService.ShowMaskWindow, returning its
 * modal result and the screen id.
 */
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.UI.Mask;
using IxtaVan.SecondCanvas;

namespace MaskServices
{
    class MaskService : IMaskService
    {
        public bool? ShowMaskWindow(BasePowerPointMask mask,out int screenId)
        {
            bool? result=  WindowService.ShowMaskWindow(mask,out screenId);
            return result;
        }
    }
}
