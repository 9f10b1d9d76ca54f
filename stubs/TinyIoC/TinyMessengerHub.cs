// A small replacement for the vendored TinyMessenger hub (no package registry serves it), written
// from how this code uses it: subscriptions by message type, optionally filtered and delivered
// through a proxy, tokens that unsubscribe when disposed, and synchronous or thread-pool publishing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;

namespace FolderMonitor.Engine.Infrastructure.Composition
{
	/// <summary>
	///     Message hub. Subscriptions hold their delivery actions strongly whatever the
	///     useStrongReferences flag says, since callers subscribe lambdas and keep no other reference.
	///     A message goes to every subscription whose message type it is assignable to and whose
	///     filter accepts it. A subscriber that throws is logged and the others still get the message.
	/// </summary>
	public sealed class TinyMessengerHub : ITinyMessengerHub
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private readonly object _lock = new object();
		private readonly List<KeyValuePair<ITinyMessageSubscription, ITinyMessageProxy>> _subscriptions =
			new List<KeyValuePair<ITinyMessageSubscription, ITinyMessageProxy>>();

		private sealed class Subscription<TMessage> : ITinyMessageSubscription where TMessage : class, ITinyMessage
		{
			private readonly Action<TMessage> _deliveryAction;
			private readonly Func<TMessage, bool> _messageFilter;

			public Subscription(TinyMessageSubscriptionToken token, Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter)
			{
				SubscriptionToken = token;
				_deliveryAction = deliveryAction;
				_messageFilter = messageFilter;
			}

			public TinyMessageSubscriptionToken SubscriptionToken { get; private set; }

			public bool ShouldAttemptDelivery(ITinyMessage message)
			{
				var typed = message as TMessage;
				return typed != null && (_messageFilter == null || _messageFilter(typed));
			}

			public void Deliver(ITinyMessage message)
			{
				_deliveryAction((TMessage)message);
			}
		}

		public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
			where TMessage : class, ITinyMessage
		{
			return Add(deliveryAction, null, null);
		}

		public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, ITinyMessageProxy proxy)
			where TMessage : class, ITinyMessage
		{
			return Add(deliveryAction, null, proxy);
		}

		public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences)
			where TMessage : class, ITinyMessage
		{
			return Add(deliveryAction, null, null);
		}

		public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences, ITinyMessageProxy proxy)
			where TMessage : class, ITinyMessage
		{
			return Add(deliveryAction, null, proxy);
		}

		public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter)
			where TMessage : class, ITinyMessage
		{
			return Add(deliveryAction, messageFilter, null);
		}

		public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy)
			where TMessage : class, ITinyMessage
		{
			return Add(deliveryAction, messageFilter, proxy);
		}

		public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences)
			where TMessage : class, ITinyMessage
		{
			return Add(deliveryAction, messageFilter, null);
		}

		public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter,
			bool useStrongReferences, ITinyMessageProxy proxy)
			where TMessage : class, ITinyMessage
		{
			return Add(deliveryAction, messageFilter, proxy);
		}

		public void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken)
			where TMessage : class, ITinyMessage
		{
			if (subscriptionToken == null)
				throw new ArgumentNullException(nameof(subscriptionToken));

			lock (_lock)
				_subscriptions.RemoveAll(s => s.Key.SubscriptionToken == subscriptionToken);
		}

		/// <summary>
		///     Delivers the message on this thread to a snapshot of the subscriptions, so a handler may
		///     subscribe or unsubscribe while it runs.
		/// </summary>
		public void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			KeyValuePair<ITinyMessageSubscription, ITinyMessageProxy>[] snapshot;
			lock (_lock)
				snapshot = _subscriptions.ToArray();

			foreach (var subscription in snapshot)
			{
				try
				{
					if (subscription.Key.ShouldAttemptDelivery(message))
						subscription.Value.Deliver(message, subscription.Key);
				}
				catch (Exception e)
				{
					Logger.Error(e, "A subscriber to {0} failed.", message.GetType());
				}
			}
		}

		public void PublishAsync<TMessage>(TMessage message) where TMessage : class, ITinyMessage
		{
			PublishAsync(message, null);
		}

		/// <summary>
		///     Publishes on a thread-pool thread, then calls the callback (if any) with the finished
		///     task as its <see cref="IAsyncResult" />.
		/// </summary>
		public void PublishAsync<TMessage>(TMessage message, AsyncCallback callback) where TMessage : class, ITinyMessage
		{
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			var task = Task.Run(() => Publish(message));
			if (callback != null)
				task.ContinueWith(t => callback(t));
		}

		private TinyMessageSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy)
			where TMessage : class, ITinyMessage
		{
			if (deliveryAction == null)
				throw new ArgumentNullException(nameof(deliveryAction));

			var token = new TinyMessageSubscriptionToken(this, typeof(TMessage));
			var subscription = new Subscription<TMessage>(token, deliveryAction, messageFilter);
			lock (_lock)
				_subscriptions.Add(new KeyValuePair<ITinyMessageSubscription, ITinyMessageProxy>(subscription, proxy ?? DefaultTinyMessageProxy.Instance));
			return token;
		}
	}
}
