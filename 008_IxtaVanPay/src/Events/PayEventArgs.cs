/*
 * Carries a typed pay notice with a title, text content and a jump address. Type starts at
 * ArgType.None, and all properties are plain fields with no change notices. It does not derive
 * from EventArgs.
 */
using System;

namespace IxtaVan.Pay.Events
{
    public class PayEventArgs
    {
        /// <summary>
        /// 传递类型
        /// </summary>
        private ArgType _type = ArgType.None;

        /// <summary>
        /// 传递类型
        /// </summary>
        public ArgType Type
        {
            get { return this._type; }
            set { this._type = value; }
        }



        /// <summary>
        /// 窗体标题通知
        /// </summary>
        private string _title;

        /// <summary>
        /// 窗体标题通知
        /// </summary>
        public string Title
        {
            get { return this._title; }
            set { this._title = value; }
        }


        /// <summary>
        /// 文本内容通知
        /// </summary>
        private string _content;

        /// <summary>
        /// 文本内容通知
        /// </summary>
        public string Content
        {
            get { return this._content; }
            set { this._content = value; }
        }

        /// <summary>
        /// 静态跳转地址
        /// </summary>
        private string _uri;

        /// <summary>
        /// 静态跳转地址
        /// </summary>
        public string Uri
        {
            // Inside this class the name Uri refers to this property and not to System.Uri.
            get { return this._uri; }
            set { this._uri = value; }
        }


        /// <summary>
        /// 传递类型
        /// </summary>
        public enum ArgType
        {
            /// <summary>
            /// None is 0, the default of an unset Type. The members after Nav continue implicitly:
            /// Info is 2, Error is 3 and CloseWindow is 4.
            /// </summary>
            None = 0,
            /// <summary>
            /// 跳转
            /// </summary>
            Nav = 1,
            /// <summary>
            /// 信息提示
            /// </summary>
            Info,
            /// <summary>
            /// 错误提示
            /// </summary>
            Error,
            /// <summary>
            /// 关闭窗体
            /// </summary>
            CloseWindow
        }
    }
}
