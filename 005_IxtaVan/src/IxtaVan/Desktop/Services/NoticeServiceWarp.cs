/*
 * Implements INoticeService by forwarding each notice call to the static WindowService method of
 * the same kind.
 */
using IxtaVan.Core.Services;
using IxtaVan.Desktop.Service;

namespace IxtaVan.Desktop.Services
{
	/// <summary>
	/// 包装 WindowService 的通知类方法
	/// </summary>
	public class NoticeServiceWarp : INoticeService
	{
		public void SendNotice(string title, string content)
		{
			WindowService.SendNotice(title, content);
		}
		public void SendWarn(string title, string content)
		{
			WindowService.SendWarn(title, content);
		}
		/// <summary>
		/// The error and info calls hand WindowService the content string alone.
		/// </summary>
		public void SendError(string title, string content)
		{
			WindowService.SendError(content);
		}
		public void SendInfo(string title, string content)
		{
			WindowService.SendInfo(content);
		}
	}
}
