/*
 * Contract that reports the primary display's DPI as a double.
 */
using SystemPoint = System.Windows.Point;

namespace IxtaVan.Core.Services;

public interface IMonitorService
{
    double GetPrimaryDPI();
}
