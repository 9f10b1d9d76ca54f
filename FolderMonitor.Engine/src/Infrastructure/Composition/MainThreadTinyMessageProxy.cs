namespace FolderMonitor.Engine.Infrastructure.Composition
{
	/// <summary>
	///     Tiny messenger implementation of the
	///     <see
	///         cref="ITinyMessageProxy" />
	///     interface. Uses the platform services
	///     to ensure proper threading.
	/// </summary>
	public class MainThreadTinyMessageProxy : ITinyMessageProxy
	{
		/// <summary>
		/// Resolved once for the type, so IPlatformServices must already be registered when this
		/// class is first initialized.
		/// </summary>
		private static readonly IPlatformServices _platformServices = Root.Container.Resolve<IPlatformServices>();
		
		public MainThreadTinyMessageProxy() { }
		
		/// <summary>
		///     Delivers the specified message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="subscription">The subscription.</param>
		/// <remarks>
		///     Uses the platform services to delegate delivery
		///     to the main thread.
		/// </remarks>
		public void Deliver(ITinyMessage message, ITinyMessageSubscription subscription)
		{
			_platformServices.DispatchOnMainThread(() => subscription.Deliver(message));
		}
	}

}
