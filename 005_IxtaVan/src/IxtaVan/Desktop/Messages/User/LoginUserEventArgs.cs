/*
 * Holds one login-flow notification: its kind, a title and content text, all set through public
 * properties before the object is used.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using System;

namespace IxtaVan.Desktop.Messages.User
{
    public class LoginUserEventArgs : EventArgs
    {
        public enum ArgType
        {
            None,
            Nav,
            Info,
            Error
        }
        public ArgType Type { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }

        public void Raise(string token)
        {
        }
    }
}
