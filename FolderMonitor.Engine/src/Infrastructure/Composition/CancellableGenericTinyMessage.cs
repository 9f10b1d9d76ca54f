namespace FolderMonitor.Engine.Infrastructure.Composition
{
	using System;


	/// <summary>
	///     A generic tiny messenger message that also
	///     includes an action that can be used to
	///     cancel something.
	/// </summary>
	/// <typeparam name="TContent">The type of the content.</typeparam>
	public class CancellableGenericTinyMessage<TContent> : TinyMessageBase
	{
		/// <summary>
		///     Gets the cancallation action.
		/// </summary>
		public Action Cancel { get; protected set; }

		/// <summary>
		///     Gets the content of the message.
		/// </summary>
		public TContent Content { get; protected set; }

		/// <summary>
		///     Initializes a new instance of the
		///     <see cref="CancellableGenericTinyMessage{TContent}" />
		///     class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="content">The content.</param>
		/// <param name="cancelAction">The cancel action.</param>
		public CancellableGenericTinyMessage(object sender, TContent content, Action cancelAction)
			: base(sender)
		{
			// Unlike the content, the cancel action is required, so a subscriber can call Cancel
			// without a null check.
			if (cancelAction == null)
				throw new ArgumentNullException(nameof(cancelAction));

			// Content is not checked and may be null.
			Content = content;
			Cancel = cancelAction;
		}
	}
}
