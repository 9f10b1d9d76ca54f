using System;

namespace FolderMonitor.Engine.Infrastructure.Composition
{
    /// <summary>
    ///     A very simple, fast, messenger. Lifetime should match the Application lifetime, for example by using the
    ///     singleton pattern. 
    /// </summary>
    public interface ITinyMessengerHub
    {
        /// <summary>
        ///     Subscribe to a message type with the given destination and delivery action.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="deliveryAction">Action to invoke when message is delivered.</param>
        /// <returns>TinyMessageSubscription used to unsubscribing.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
            where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Subscribe to a message type with the given destination, delivery action and proxy.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="deliveryAction">Action to invoke when message is delivered.</param>
        /// <param name="proxy">
        ///     The proxy that will be used for message delivery to the subscriber (or <see langword="null" /> for
        ///     default).
        /// </param>
        /// <returns>TinyMessageSubscription used to unsubscribing.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Subscribe to a message type with the given destination and delivery action with the given strictness.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="deliveryAction">Action to invoke when message is delivered.</param>
        /// <param name="useStrongReferences">
        ///     Use strong references to destination and deliveryAction Using weak references is a
        ///     useful option when the subscriber implements IDispose and calls unsubscribe.
        /// </param>
        /// <returns>TinyMessageSubscription used to unsubscribing.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction,
            bool useStrongReferences)
            where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Subscribe to a message type with the given destination and delivery action with the given strictness and
        ///     proxy.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="deliveryAction">Action to invoke when message is delivered.</param>
        /// <param name="useStrongReferences">
        ///     Use strong references to destination and deliveryAction Using weak references is a
        ///     useful option when the subscriber implements IDispose and calls unsubscribe.
        /// </param>
        /// <param name="proxy">
        ///     The proxy that will be used for message delivery to the subscriber (or <see langword="null" /> for
        ///     default).
        /// </param>
        /// <returns>TinyMessageSubscription used to unsubscribing.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction,
            bool useStrongReferences,
            ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Subscribe to a message type with the given destination, delivery action and message filter.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="deliveryAction">Action to invoke when message is delivered.</param>
        /// <param name="messageFilter">Filter function.</param>
        /// <returns>TinyMessageSubscription used to unsubscribing.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction,
            Func<TMessage, bool> messageFilter)
            where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Subscribe to a message type with the given destination, delivery action, message filter and proxy.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="deliveryAction">Action to invoke when message is delivered.</param>
        /// <param name="messageFilter">Filter function.</param>
        /// <param name="proxy">
        ///     The proxy that will be used for message delivery to the subscriber (or <see langword="null" /> for
        ///     default).
        ///     Strong references can cause memory leaks if you don't remember to unsubscribe. Weak references are always used
        ///     for closures.
        /// </param>
        /// <returns>TinyMessageSubscription used to unsubscribing.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction,
            Func<TMessage, bool> messageFilter,
            ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Subscribe to a message type with the given destination and delivery action with the given strictness and message
        ///     filter.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="deliveryAction">Action to invoke when message is delivered.</param>
        /// <param name="useStrongReferences">
        ///     Use strong references to destination and deliveryAction Using weak references is a
        ///     useful option when the subscriber implements IDispose and calls unsubscribe.
        ///     Strong references can cause memory leaks if you don't remember to unsubscribe. Weak references are always used
        ///     for closures.
        /// </param>
        /// <param name="messageFilter">matching function used when accepting messages</param>
        /// <returns>TinyMessageSubscription used to unsubscribing.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction,
            Func<TMessage, bool> messageFilter,
            bool useStrongReferences)
            where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Subscribe to a message type with the given destination and delivery action with the given strictness, message
        ///     filter and proxy.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="deliveryAction">Action to invoke when message is delivered.</param>
        /// <param name="useStrongReferences">
        ///     Use strong references to destination and deliveryAction Using weak references is a
        ///     useful option when the subscriber implements IDispose and calls unsubscribe.
        ///     Strong references can cause memory leaks if you don't remember to unsubscribe. Weak references are always used
        ///     for closures.
        /// </param>
        /// <param name="messageFilter">matching function used when accepting messages</param>
        /// <param name="proxy">
        ///     The proxy that will be used for message delivery to the subscriber (or <see langword="null" /> for
        ///     default).
        /// </param>
        /// <returns>TinyMessageSubscription used to unsubscribing.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction,
            Func<TMessage, bool> messageFilter,
            bool useStrongReferences, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Unsubscribe from a particular message type.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="subscriptionToken">Token received from subscribing to the message.</param>
        void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken)
            where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Publish a message to any subscribers. The message will be delivered synchronously.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="message">Message instance.</param>
        void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Publish a message to any subscribers. The message will be delivered on a different thread.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="message">Message instance.</param>
        void PublishAsync<TMessage>(TMessage message) where TMessage : class, ITinyMessage;

        /// <summary>
        ///     Publish a message to any subscribers. The message will be delivered on a different thread.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="message">Message instance.</param>
        /// <param name="callback">Method to be called when all subscribers recieved a message.</param>
        void PublishAsync<TMessage>(TMessage message, AsyncCallback callback) where TMessage : class, ITinyMessage;
    }
}
