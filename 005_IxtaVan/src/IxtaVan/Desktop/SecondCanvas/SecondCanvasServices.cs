/*
 * The second-canvas services the host registers for plugins: showing a slide mask window, and
 * mapping a stored monitor onto the PowerPoint slide canvas.
 */
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.UI.Mask;
using Microsoft.Office.Interop.PowerPoint;
using TorriTro.OneScreen;

namespace IxtaVan.SecondCanvas
{
    public interface IMaskService
    {
        bool? ShowMaskWindow(BasePowerPointMask mask, out int screenId);
    }
}

namespace IxtaVan.Desktop.SecondCanvas
{
    public interface IMonitorInfoService
    {
        SessionMaskConnector ToSessionMask(MonitorInfo info, Application pptApp);
    }
}
