/*
 * Holds one user-center notification with a kind, a title and content. Raise delivers the object
 * itself over the default messenger on a string token channel.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using System;

namespace IxtaVan.Desktop.Messages.UserCenter
{
    public class UserCenterEventArgs : EventArgs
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
            // Only recipients registered for UserCenterEventArgs on an equal token receive it.
            // Weak references mean the messenger does not keep those recipients alive.
            WeakReferenceMessenger.Default.Send(this, token);
        }
    }
}
