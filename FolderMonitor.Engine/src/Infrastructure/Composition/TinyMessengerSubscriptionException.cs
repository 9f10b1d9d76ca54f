namespace FolderMonitor.Engine.Infrastructure.Composition
{
	using System;


	/// <summary>
	///     An exception that is thrown when tiny messenger
	///     cannot add a tiny messenger message subscription.
	/// </summary>
	public class TinyMessengerSubscriptionException : Exception
	{
		/// <summary>
		/// {0} is the message type and {1} the reason, as in "Unable to add subscription for
		/// SomeMessage : some reason".
		/// </summary>
		private const string ERROR_TEXT = "Unable to add subscription for {0} : {1}";

		/// <summary>
		///     Initializes a new instance of the
		///     <see
		///         cref="TinyMessengerSubscriptionException" />
		///     class.
		/// </summary>
		/// <param name="messageType">The type of the message.</param>
		/// <param name="reason">The reason.</param>
		public TinyMessengerSubscriptionException(Type messageType, string reason)
			: base(String.Format(ERROR_TEXT, messageType, reason))
		{
		}

		/// <summary>
		///     Initializes a new instance of the
		///     <see
		///         cref="TinyMessengerSubscriptionException" />
		///     class.
		/// </summary>
		/// <param name="messageType">The type of the message.</param>
		/// <param name="reason">The reason.</param>
		/// <param name="innerException">The inner exception.</param>
		public TinyMessengerSubscriptionException(Type messageType, string reason, Exception innerException)
			: base(String.Format(ERROR_TEXT, messageType, reason), innerException)
		{
		}
	}
}
