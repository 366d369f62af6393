/*
 * Maps the plugin hotkey interface onto NoticeHub's two listener lists. Every-key subscriptions
 * use the primary list and single-key subscriptions the secondary list, and each unsubscribe
 * removes from the matching list. IsKeyDown asks KeyboardChecker about the key by its name.
 */
using System;
using IxtaVan.Core.Events;
using IxtaVan.Core.Services;
using Desktop.Messaging;
using KeyboardUtils;

namespace HotKeyServices
{
    class HotKeyService : IHotKeyService
    {
        public void EveryKeySubscribe(Action<SimpleRoutedEventArgs> action)
        {
            NoticeHub.AddPrimaryListener(action);
        }

        public void EveryKeyUnsubscribe(Action<SimpleRoutedEventArgs> action)
        {
            NoticeHub.RemovePrimaryListener(action);
        }
        public void SingleKeySubscribe(Action<SimpleRoutedEventArgs> action)
        {
            NoticeHub.AddSecondaryListener(action);
        }

        public void SingleKeyUnsubscribe(Action<SimpleRoutedEventArgs> action)
        {
            NoticeHub.RemoveSecondaryListener(action);
        }

        public bool IsKeyDown(string key)
        {
            return KeyboardChecker.IsKeyHeld(key);
        }

        public void CloseHotKeyServiceSubscribe(Action<SimpleRoutedEventArgs> action)
        {
            // Registers the action exactly as SingleKeySubscribe does, on the secondary list.
            NoticeHub.AddSecondaryListener(action);
        }
    }
}
