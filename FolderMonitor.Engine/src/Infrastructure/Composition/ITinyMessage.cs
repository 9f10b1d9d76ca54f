namespace FolderMonitor.Engine.Infrastructure.Composition
{
    /// <summary>
    ///     Represents an envelope for a message. All messages that are passed through the <see cref="TinyMessengerHub" />
    ///     must implement this interface.
    /// </summary>
    public interface ITinyMessage
    {
        /// <summary>
        ///     Gets or sets the sender of the message, or null if not supported by the message implementation.
        /// </summary>
        object Sender { get; }
    }
}
