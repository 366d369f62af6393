/*
 * Reports errors of the desktop program (for example a failed macro run) as an error toast, which
 * also goes to the log.
 */
using IxtaVan.Core.Interfaces;
using IxtaVan.Desktop.Service;

namespace IxtaVan.Desktop.ErrorReport
{
    public class DesktopErrorReporter : IErrorReporter
    {
        public void Notice(string title, object message)
        {
            WindowService.SendError($"{title}: {message}");
        }
    }
}
