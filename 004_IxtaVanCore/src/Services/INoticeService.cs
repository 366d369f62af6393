/*
 * Notification contract with one method per level (error, info, notice and warning), each taking a
 * title and content.
 */
using IxtaVan.Core.Model;

namespace IxtaVan.Core.Services;

public interface INoticeService
{
    void SendError(string title, string content);

    void SendInfo(string title, string content);

    void SendNotice(string title, string content);

    void SendWarn(string title, string content);
}
