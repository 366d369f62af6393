/*
 * Routes each message to a single recipient keyed by a string token: Register stores the recipient
 * under its token, Send finds it and calls its Receive method by reflection, and Remove drops the
 * token. Instance is one shared bus created on first access, but the public constructor still
 * allows separate buses with their own tables.
 */
using IxtaVan.Core;
using IxtaVan.SharedEventBus;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IxtaVan.Desktop.Events
{
    /// <summary>
    /// 按令牌分发事件的事件总线器
    /// </summary>

    public class EventBus : IEventBus
    {
        /// <summary>
        /// Maps a token to one recipient object, so a later registration under the same token
        /// replaces the earlier one.
        /// </summary>
        Dictionary<string, object> _messageDic;
        public EventBus()
        {
            _messageDic = new Dictionary<string, object>();
        }
        static Lazy<EventBus> _this;
        public static EventBus Instance => _this.Value;

        static EventBus()
        {
            _this = new Lazy<EventBus>();
        }
        public void Register<T>(IRecipient<T> recipient, string token) where T : class
        {
            if (_messageDic.ContainsKey(token))
            {
                _messageDic[token] = recipient;
            }
            else
            {
                _messageDic.Add(token, recipient);
            }
        }
        /// <summary>
        /// 发送事件
        /// </summary>
        public void Send<T>(T args, string token)
        {
            try
            {
                // A token with no recipient leaves result null, so the message is dropped without
                // error; exceptions from reflection or from inside Receive are logged, not
                // rethrown.
                _messageDic.TryGetValue(token, out var result);
                if (result != null)
                {
                    var type = result.GetType();
                    var receive = type.GetMethod("Receive");
                    if (receive == null)
                        return;
                    receive.Invoke(result, new object[] { args });
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"EventBus.Send: {ex}");
            }
        }
        /// <summary>
        /// 取消事件的订阅
        /// </summary>
        public void Remove<T>(IRecipient<T> recipient, string token) where T : class
        {
            _messageDic.Remove(token);
        }
    }




}
