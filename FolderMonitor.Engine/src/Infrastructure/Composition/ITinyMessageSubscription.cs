namespace FolderMonitor.Engine.Infrastructure.Composition
{
    /// <summary>
    ///     Represents a subscription to a specific <see cref="ITinyMessage" />.
    /// </summary>
    public interface ITinyMessageSubscription
    {
        /// <summary>
        ///     Gets the unique token that represents the subscription.
        /// </summary>
        TinyMessageSubscriptionToken SubscriptionToken { get; }

        /// <summary>
        ///     Checks whether the subscription should attempt to deliver the specified <paramref name="message" />.
        /// </summary>
        /// <param name="message">The message to inspect.</param>
        /// <returns>
        ///     <c>True</c>, if the subscription should attempt to deliver the message, <c>false</c> otherwise.
        /// </returns>
        bool ShouldAttemptDelivery(ITinyMessage message);

        /// <summary>
        ///     Delivers the specified <paramref name="message" />.
        /// </summary>
        /// <param name="message">The message to deliver.</param>
        void Deliver(ITinyMessage message);
    }
}
