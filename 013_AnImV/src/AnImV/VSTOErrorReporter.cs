/*
 * Reports errors inside PowerPoint (for example a failed macro run) the way the desktop program
 * does: as an error toast, which also goes to the log.
 */
using IxtaVan.Desktop.ErrorReport;

namespace AnImV
{
    public class VSTOErrorReporter : DesktopErrorReporter
    {
    }
}
