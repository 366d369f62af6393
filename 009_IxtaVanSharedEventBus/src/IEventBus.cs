/*
 * Declares a token-keyed message bus built on the CommunityToolkit.Mvvm IRecipient<T> interface.
 * Recipients are registered and removed per message type and token string, and Send delivers an
 * argument to the recipients registered under that token.
 */
namespace IxtaVan.SharedEventBus
{
    using CommunityToolkit.Mvvm.Messaging;

    /// <summary>
    /// Register and Remove require T to be a reference type, while Send places no constraint on T.
    /// The token, together with the type, picks which recipients are addressed.
    /// </summary>
    public interface IEventBus
    {
        /// <summary>
        /// Register a receiver to the event.
        /// </summary>
        /// <typeparam name="T">arg type</typeparam>
        /// <param name="recipient">receiver to register</param>
        /// <param name="token">The event to search in the dictionary</param>
        void Register<T>(IRecipient<T> recipient, string token) where T : class;

        /// <summary>
        /// Remove a receiver to the event.
        /// </summary>
        /// <typeparam name="T">arg type</typeparam>
        /// <param name="recipient">receiver to remove</param>
        /// <param name="token">The event to search in the dictionary</param>
        void Remove<T>(IRecipient<T> recipient, string token) where T : class;

        /// <summary>
        /// Send args information to all receivers (from token) registered.
        /// </summary>
        /// <typeparam name="T">arg type</typeparam>
        /// <param name="token">The event to search in the dictionary.</param>
        /// <param name="args">args to send.</param>
        void Send<T>(T args, string token);
    }
}
