/*
 * Relays the notice service's connection events to static listener lists and offers calls that
 * reconnect or refresh it. The service is created lazily on first use of Service, and the factory
 * wires ConnectionEstablished to the primary listeners and ConnectionLost to the secondary ones.
 * The relay handlers read the listener fields when an event fires, so listeners added before or
 * after the service exists both receive later events. Refresh listeners are called only by
 * RaiseRefresh, never by the service.
 */
using IxtaVan.Core.Events;
using IxtaVan.SharedEventBus;
using Notices;
using Services2;
using System;
using System.Threading.Tasks;

namespace Desktop.Messaging
{
    /// <summary>
    /// Relays the notice service's connection events to registered listeners.
    /// </summary>
    internal static class NoticeHub
    {
        #region ATTR.

        /// <summary>
        /// Multicast delegates, so adding the same listener twice makes it run twice per event.
        /// </summary>
        private static Action<SimpleRoutedEventArgs>? primaryListeners;

        private static Action<SimpleRoutedEventArgs>? secondaryListeners;

        private static Action<SimpleRoutedEventArgs>? refreshListeners;

        private static Lazy<NoticeService> service;
        #endregion

        #region CONSTRUCTORS.

        static NoticeHub()
        {
            // Lazy defaults to thread-safe creation, so the subscriber and its handler wiring are
            // set up once even if several threads touch Service first.
            service = new Lazy<NoticeService>(() =>
            {
                var subscriber = new NoticeSubscriber();
                subscriber.ConnectionEstablished += OnPrimaryRaised;
                subscriber.ConnectionLost += OnSecondaryRaised;

                return subscriber;
            });
        }
        #endregion

        #region PROPERTIES.

        /// <summary>
        /// The first read runs the factory, so service events are wired only after some public
        /// method has touched Service.
        /// </summary>
        private static NoticeService Service => service.Value;

        private static void OnSecondaryRaised(object? sender, SimpleRoutedEventArgs e)
        {
            secondaryListeners?.Invoke(e);
        }

        private static void OnPrimaryRaised(object? sender, SimpleRoutedEventArgs e)
        {
            primaryListeners?.Invoke(e);
        }
        #endregion

        #region PUBMETHODS.
        /// <summary>
        /// Reloads the service on the UI thread after a delay.
        /// </summary>
        public static async void ScheduleDelayedRefresh()
        {
            // This is async void, so callers cannot await it or observe its exceptions. It returns
            // at the await, and the reconnect runs six seconds later.
            await Task.Delay(6000);
            // Marshals the reconnect onto the UI thread, because the continuation after the delay
            // is not guaranteed to run there.
            System.Windows.Application.Current.Dispatcher.Invoke(() => { Service.TryRealitedGetConnect(); });
        }

        public static void ReloadAll()
        {
            // Starts the asynchronous connect first, then calls TryRealitedGetConnect.
            Service.ConnectAsyncHelper();
            Service.TryRealitedGetConnect();
        }

        public static void RaiseRefresh()
        {
            SimpleRoutedEventArgs sb = new SimpleRoutedEventArgs();
            // Listeners are told before ConnectAsyncHelper is called, each time with a new
            // argument object.
            refreshListeners?.Invoke(sb);
            Service.ConnectAsyncHelper();
        }
        #endregion

        #region EventHelpler.

        /// <summary>
        /// Register event: ConnectionEstablished
        /// </summary>
        public static void AddPrimaryListener(Action<SimpleRoutedEventArgs> listener)
        {
            primaryListeners += listener;
        }

        /// <summary>
        /// Unregister event: ConnectionEstablished 
        /// </summary>
        public static void RemovePrimaryListener(Action<SimpleRoutedEventArgs> listener)
        {
            primaryListeners -= listener;
        }

        /// <summary>
        /// Register event: ConnectionLost 
        /// </summary>
        public static void AddSecondaryListener(Action<SimpleRoutedEventArgs> listener)
        {
            secondaryListeners += listener;
        }

        /// <summary>
        /// Unregister event: ConnectionLost 
        /// </summary>
        public static void RemoveSecondaryListener(Action<SimpleRoutedEventArgs> listener)
        {
            secondaryListeners -= listener;
        }

        /// <summary>
        /// Register event: ConnectionRestoring 
        /// </summary>
        public static void AddRefreshListener(Action<SimpleRoutedEventArgs> listener)
        {
            refreshListeners += listener;
        }
        #endregion
    }
}
