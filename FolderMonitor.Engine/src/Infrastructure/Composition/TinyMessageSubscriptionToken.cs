namespace FolderMonitor.Engine.Infrastructure.Composition
{
	using System;


	/// <summary>
	///     A subscription to a type of tiny messenger message.
	/// </summary>
	/// <remarks>
	///     Keep a copy of this subscription token if you not longer
	///     want to receive the tiny messenger messages. When you are done,
	///     call the <see cref="Dispose()"/> method
	///     to remove the subscription.
	/// </remarks>
	public sealed class TinyMessageSubscriptionToken : IDisposable
	{
		/// <summary>
		/// Hub held weakly so an outstanding token does not keep the hub alive.
		/// </summary>
		private WeakReference _Hub;

		private Type _MessageType;

		/// <summary>
		///     Initializes a new instance of the
		///     <see cref="TinyMessageSubscriptionToken" />
		///     class.
		/// </summary>
		/// <param name="hub">The tiny messenger hub.</param>
		/// <param name="messageType">The type of message.</param>
		public TinyMessageSubscriptionToken(ITinyMessengerHub hub, Type messageType)
		{
			if (hub == null)
				throw new ArgumentNullException(nameof(hub));

			// A null messageType also fails this check, since IsAssignableFrom(null) returns
			// false.
			if (!typeof (ITinyMessage).IsAssignableFrom(messageType))
				throw new ArgumentOutOfRangeException(nameof(messageType));

			_Hub = new WeakReference(hub);
			_MessageType = messageType;
		}

		#region Implementation of IDisposable

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		public void Dispose()
		{
			// If the hub has been collected there is nothing to unsubscribe from.
			if (_Hub.IsAlive)
			{
				var typedHub = _Hub.Target as ITinyMessengerHub;
				if (typedHub != null)
				{
					var messengerInterface = typeof (ITinyMessengerHub);
					// Unsubscribe is generic, but the message type is only known as a Type here,
					// so it is bound at runtime with MakeGenericMethod.
					var unsubscribeMethod = messengerInterface.GetMethod("Unsubscribe", new Type[] {typeof (TinyMessageSubscriptionToken)});
					unsubscribeMethod.MakeGenericMethod(_MessageType).Invoke(typedHub, new object[] {this});
				}
			}

			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
