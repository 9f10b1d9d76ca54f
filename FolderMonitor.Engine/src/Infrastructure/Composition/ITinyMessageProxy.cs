namespace FolderMonitor.Engine.Infrastructure.Composition
{
    /// <summary>
    ///     Represents a mechanism for performing the delivery of a message (proxying to a destination).
    /// </summary>
    public interface ITinyMessageProxy
    {
        /// <summary>
        ///     Delivers the specified <paramref name="message" /> to the specified <paramref name="subscription" />.
        /// </summary>
        /// <param name="message">The message to deliver.</param>
        /// <param name="subscription">The subscription to deliver the message to.</param>
        void Deliver(ITinyMessage message, ITinyMessageSubscription subscription);
    }
}
