/*
 * Extension methods that turn a MonitorInfo directly into a screen object or a PowerPoint session
 * mask by forwarding to MonitorLocator.
 */
using TorriTro.OneScreen;
using Microsoft.Office.Interop.PowerPoint;

namespace MonitorSupport
{
    using IxtaVan.Desktop.Models;
    using IxtaVan.Desktop.OneScreen;
    using MonitorLayout;
    using PPTApplication = Microsoft.Office.Interop.PowerPoint.Application;
    static class MonitorExtensionMethods
    {
        public static SingleScreen ToSingleScreen(this MonitorInfo monitor)
            => MonitorLocator.GetScreenForMonitor(monitor);

        /// <summary>
        /// Activates a pane of the active PowerPoint window as a side effect.
        /// </summary>
        public static SessionMaskConnector ToSessionMask(this MonitorInfo monitor, PPTApplication pptApplication)
            => MonitorLocator.CreateSessionMaskForSlide(monitor, pptApplication);
    }
}
