namespace FolderMonitor.Engine.Infrastructure.Composition
{
	using System;
	using System.Windows.Forms;


	/// <summary>
	///     Tiny messenger implementation of the
	///     <see
	///         cref="ITinyMessageProxy" />
	///     interface. Uses a reference to a user interface control
	///     to deliver the subscription action on the control's thread.
	/// </summary>
	public class ControlInvokeTinyMessageProxy : ITinyMessageProxy
	{
		/// <summary>
		/// Held weakly so the proxy does not keep a closed form alive; once collected, messages are
		/// dropped.
		/// </summary>
		private WeakReference _Control;

		/// <summary>
		///     Initializes a new instance of the
		///     <see
		///         cref="ControlInvokeTinyMessageProxy" />
		///     class.
		/// </summary>
		/// <param name="control">The control.</param>
		public ControlInvokeTinyMessageProxy(Control control)
		{
			_Control = new WeakReference(control);
		}

		/// <summary>
		///     Delivers the specified message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="subscription">The subscription.</param>
		/// <remarks>
		///     Uses the <see cref="Control.Invoke(Delegate)" />
		///     method to invoke the specified subscription. If the control
		///     is not available (for example, if it is being disposed),
		///     the message is not delivered. Errors are ignored.
		/// </remarks>
		public void Deliver(ITinyMessage message, ITinyMessageSubscription subscription)
		{
			try
			{
				var control = _Control.Target as Control;
				// Invoke needs a created, undisposed handle, so a control without one gets no
				// delivery.
				if (control != null && control.Created && !control.Disposing && !control.IsDisposed)
				{
					// Invoke blocks the publishing thread until the subscriber has finished on the
					// control's thread.
					control.Invoke(
						new Action(
							
							// Dispatch a call to the control to make sure of thread safety
							() => { subscription.Deliver(message); }
						)
					);
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
