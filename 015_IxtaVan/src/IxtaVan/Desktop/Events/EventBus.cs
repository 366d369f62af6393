/*
 * Routes a message to at most one recipient per string token, finding the recipient's Receive
 * method by reflection at send time. Any failure during delivery is logged and swallowed, so Send
 * never throws to its caller.
 */
using IxtaVan.SharedEventBus;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IxtaVan.Desktop.Events
{
    /// <summary>
    /// 事件派发器
    /// </summary>
    public class EventBus : IEventBus
    {
        Dictionary<string, object> lRecipient;

        /// <summary>
        /// Built with the parameterless constructor on first access to Instance.
        /// </summary>
        private static Lazy<EventBus> instance = new();

        public EventBus()
        {
            lRecipient = new Dictionary<string, object>();
        }

        public void Register<T>(IRecipient<T> recipient, string token) where T : class
        {
            // Registering again under a token replaces the earlier recipient.
            if (lRecipient.ContainsKey(token)) lRecipient[token] = recipient;
            else lRecipient.Add(token, recipient);
        }

        public void Remove<T>(IRecipient<T> recipient, string token) where T : class
        {
            // Removes by token alone; the recipient argument is not compared.
            lRecipient.Remove(token);
        }

        public void Send<T>(T args, string token)
        {
            try
            {
                lRecipient.TryGetValue(token, out var recipient);
                if (recipient != null)
                {
                    // A recipient with several Receive overloads makes GetMethod throw
                    // AmbiguousMatchException, which the catch below logs.
                    var method = recipient.GetType().GetMethod("Receive");
                    if (method == null) return;
                    method.Invoke(recipient, [args]);
                }
            }
            catch (Exception ex)
            {
                Core.Logger.Error($"EventBus.Send: {ex}");
            }
        }

        public static EventBus Instance
        {
            get
            {
                return instance.Value;
            }
        }
    }
}
