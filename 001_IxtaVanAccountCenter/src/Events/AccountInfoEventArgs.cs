/*
 * Carries a typed notice (kind, title, content) that sends itself over the shared event bus under
 * a token the caller chooses. Receivers are chosen by this type together with that token.
 */
using System;
using ServiceLocation;

namespace IxtaVan.AccountCenter.Events
{
    /// <summary>
    /// 账户信息面板事件参数
    /// </summary>
    public class AccountInfoEventArgs : EventArgs
    {
        /// <summary>
        /// 当前事件类型
        /// </summary>
        public enum ArgType
        {
            /// <summary>
            /// Only Error is set by the shown callers. The remaining kinds are for listeners that
            /// branch on Type.
            /// </summary>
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
            // The token alone selects the receivers among listeners for this type. A message sent
            // under a different string reaches none of them.
            ServiceLocator.GetEventBus().Send<AccountInfoEventArgs>(this, token);
        }

        /// <summary>
        /// 返回描述
        /// </summary>
        /// <returns>描述</returns>
        public override string ToString()
        {
            // Enum values format by name and null strings as empty. Error with title "X" and no
            // content gives "accountInfoEventArgs type Error title X content ".
            return string.Format("accountInfoEventArgs type {0} title {1} content {2}"
                ,Type,Title,Content);
        }
    }
}
