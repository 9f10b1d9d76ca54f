namespace FolderMonitor.Engine.Infrastructure.Composition
{
	using System;


	/// <summary>
	///     An abstract class that defines
	///     the basic properties and constructor for a tiny messenger message.
	/// </summary>
	public abstract class TinyMessageBase : ITinyMessage
	{
		/// <summary>
		/// Held weakly so a stored or queued message never keeps its sender alive; Sender reads
		/// null once the sender has been collected.
		/// </summary>
		private WeakReference _Sender;

		/// <summary>
		///     Gets the sender of the message.
		/// </summary>
		/// <value>The sender.</value>
		public object Sender
		{
			get
			{
				return _Sender == null ? null : _Sender.Target;
			}
		}

		/// <summary>
		///     Initializes a new instance of the
		///     <see
		///         cref="TinyMessageBase" />
		///     class.
		/// </summary>
		/// <param name="sender">The message sender..</param>
		public TinyMessageBase(object sender)
		{
			if (sender == null)
				throw new ArgumentNullException(nameof(sender));

			_Sender = new WeakReference(sender);
		}
	}
}
