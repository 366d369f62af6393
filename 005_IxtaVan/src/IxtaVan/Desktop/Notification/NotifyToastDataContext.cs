/*
 * Holds the level, title and content that a NotifyToast binds to. The setters assign fields
 * without raising PropertyChanged, so the toast shows only values set before its bindings read
 * them. NotifyToastManager fills all three fields before constructing the toast.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxtaVan.Desktop.Notification
{
    /// <summary>
    /// NotifyToast的DataContext
    /// 通过绑定DataContext为该窗口制定内容
    /// </summary>
    public class NotifyToastDataContext : ObservableObject
    {
        private NotifyLevelEnum _notifyLevel;
        private string _title;
        private string _content;

        /// <summary>
        /// 通知等级，决定了如何显示这条提示信息
        /// </summary>
        public NotifyLevelEnum NotifyLevel
        {
            get => _notifyLevel;
            set => _notifyLevel=value;
        }
        /// <summary>
        /// 通知标题
        /// </summary>
        public string Title
        {
            get => _title;
            set => _title=value;
        }
        /// <summary>
        /// 通知内容
        /// </summary>
        public string Content
        {
            get => _content;
            set => _content=value;
        }
    }
}
