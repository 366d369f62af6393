/*
 * Creates a session mask connector for a stored monitor and a PowerPoint application by delegating
 * to MonitorLocator.CreateSessionMaskForSlide.
 */
using IxtaVan.Desktop.Models;
using TorriTro.OneScreen;
using IxtaVan.Desktop.SecondCanvas;
using Microsoft.Office.Interop.PowerPoint;
using MonitorLayout;

namespace MonitorInfoServices
{
    class MonitorInfoService : IMonitorInfoService
    {
        public SessionMaskConnector ToSessionMask(MonitorInfo info,Application pptApp)
        {
            return MonitorLocator.CreateSessionMaskForSlide(info, pptApp);
        }
    }
}
