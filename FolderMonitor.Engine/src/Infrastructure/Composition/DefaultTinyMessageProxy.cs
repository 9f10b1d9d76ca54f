namespace FolderMonitor.Engine.Infrastructure.Composition
{

	/// <summary>
	///     Default tiny messenger implementation of the
	///     <see
	///         cref="ITinyMessageProxy" />
	///     interface. Delivers the message to
	///     the subscription action.
	/// </summary>
	public sealed class DefaultTinyMessageProxy : ITinyMessageProxy
	{
		/// <summary>
		/// The proxy holds no state, so one shared instance serves every subscription.
		/// </summary>
		private static readonly DefaultTinyMessageProxy _Instance;

		/// <summary>
		///     Initializes static members of the
		///     <see
		///         cref="DefaultTinyMessageProxy" />
		///     class.
		/// </summary>
		static DefaultTinyMessageProxy()
		{
			_Instance = new DefaultTinyMessageProxy();
		}

		/// <summary>
		///     Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static DefaultTinyMessageProxy Instance
		{
			get
			{
				return _Instance;
			}
		}

		/// <summary>
		///     Prevents a default instance of the
		///     <see
		///         cref="DefaultTinyMessageProxy" />
		///     class from being created.
		/// </summary>
		private DefaultTinyMessageProxy()
		{
		}

		/// <summary>
		///     Delivers the specified message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="subscription">The subscription.</param>
		/// <remarks>
		///     Calls the <see cref="ITinyMessageSubscription.Deliver" />
		///     method on the subscription passing in the message.
		/// </remarks>
		public void Deliver(ITinyMessage message, ITinyMessageSubscription subscription)
		{
			// Runs synchronously on the publishing thread, and nothing here catches an exception
			// thrown by the subscriber.
			subscription.Deliver(message);
		}
	}
}
