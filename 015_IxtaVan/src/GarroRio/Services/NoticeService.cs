/*
 * GarroRio's INoticeService: each notice is shown in the theme's notice window.
 */
using IxtaVan.Core.Services;
using IxtaVan.Theme.Controls;

namespace GarroRio.Services;

public class NoticeService : INoticeService
{
	public void SendError(string title, string content)
	{
		NoticeHelper.WarnShow(title, content);
	}

	public void SendInfo(string title, string content)
	{
		NoticeHelper.ShowOk(title, content);
	}

	public void SendNotice(string title, string content)
	{
		NoticeHelper.ShowOk(title, content);
	}

	public void SendWarn(string title, string content)
	{
		NoticeHelper.WarnShow(title, content);
	}
}
