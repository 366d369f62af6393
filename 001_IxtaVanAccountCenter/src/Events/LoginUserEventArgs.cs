/*
 * Same shape as AccountInfoEventArgs but a distinct type, so the event bus, which delivers by type
 * and token, keeps login-user notices apart even when both use the same token string.
 */
using System;
using ServiceLocation;

namespace IxtaVan.AccountCenter.Events
{
    /// <summary>
    /// 登录用户事件参数
    /// </summary>
    public class LoginUserEventArgs : EventArgs
    {
        /// <summary>
        /// 当前事件类型
        /// </summary>
        public enum ArgType
        {
            None = 0,
            Nav = 1,
            Info = 2,
            Error = 3,
            //关闭窗体
            CloseWindow = 4 
        }
        /// <summary>
        /// 事件类型
        /// </summary>
        private ArgType type;      

        /// <summary>
        /// 提示标题
        /// </summary>
        private string title;

        /// <summary>
        /// 提示内容
        /// </summary>
        private string content;


        /// <summary>
        /// 事件类型
        /// </summary>
        public ArgType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// 提示标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 提示内容
        /// </summary>
        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// 引发自身
        /// </summary>
        public void Raise(string token)
        {
            // Sent as LoginUserEventArgs, so listeners registered for AccountInfoEventArgs never
            // see it.
            ServiceLocator.GetEventBus().Send<LoginUserEventArgs>(this, token);
        }

        /// <summary>
        /// 返回描述
        /// </summary>
        /// <returns>描述</returns>
        public override string ToString()
        {
            // The prefix differs from AccountInfoEventArgs, which tells the two kinds apart in
            // logged text.
            return string.Format("loginUserEventArgs type {0} title {1} content {2}"
                ,Type,Title,Content);
        }
    }
}
