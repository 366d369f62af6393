/*
 * Reports the primary DPI from MonitorLocator's cached value.
 */
using IxtaVan.Core.Services;
using MonitorLayout;

namespace MonitorDpiServices
{
    class MonitorDpiService : IMonitorService
    {
        public double GetPrimaryDPI()
        {
           return MonitorLocator.GetCachedDpi();
        }
    }
}
