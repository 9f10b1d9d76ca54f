using System.Windows.Forms;

namespace FolderMonitor.Engine.Infrastructure.Composition
{
	/// <summary>
	///     A generic tiny messenger message
	///     that has its content defined using a type parameter.
	/// </summary>
	/// <typeparam name="TContent">The type of the content.</typeparam>
	public class GenericTinyMessage<TContent> : TinyMessageBase
	{
		/// <summary>
		///     Gets the content of the message.
		/// </summary>
		public TContent Content { get; protected set; }

		/// <summary>
		///     Initializes a new instance of the
		///     <see
		///         cref="GenericTinyMessage{TContent}" />
		///     class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="content">The content.</param>
		public GenericTinyMessage(object sender, TContent content)
			: base(sender)
		{
			// Content is not checked, so it may be null or a default value; only the sender is
			// required by the base constructor.
			Content = content;
		}
	}
}
