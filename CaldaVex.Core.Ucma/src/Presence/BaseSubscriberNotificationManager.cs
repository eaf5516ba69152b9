using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Presence
{
	/// <summary>
	/// Provides the core functionality for UCMA-based subscriber notification managers.
	/// </summary>
	internal abstract class BaseSubscriberNotificationManager : ISubscriberNotificationManager
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseSubscriberNotificationManager"/> class.
		/// </summary>
		/// <param name="endpointResolver">
		/// The endpoint resolver that should be used to provide the local endpoint.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="endpointResolver"/> is <see langword="null" />.
		/// </exception>
		protected BaseSubscriberNotificationManager(IEndpointResolver<IWrappedLocalEndpoint> endpointResolver)
		{
			AssertionHelper.NotNull(endpointResolver, nameof(endpointResolver));

			// Subscribing here means notifications are only handled after the endpoint is
			// established; until then localOwnerPresence stays null.
			EndpointResolver = endpointResolver;
			EndpointResolver.EndpointEstablished += OnLocalEndpointEstablished;
		}

		/// <summary>
		/// Occurs when a subscriber notification has been received.
		/// </summary>
		public event EventHandler<SubscriberNotificationEventArgs> SubscriberNotificationReceived;

		/// <summary>
		/// Gets the endpoint resolver that should be used to provide the local endpoint.
		/// </summary>
		protected IEndpointResolver<IWrappedLocalEndpoint> EndpointResolver { get; }

		/// <inheritdoc />
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Handles the specified subscribers that have not yet been acknowledged.
		/// </summary>
		/// <param name="subscribers">The unacknowledged subscribers.</param>
		protected abstract void HandleUnacknowledgedSubscribers(IEnumerable<User> subscribers);

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="BaseSubscriberNotificationManager"/> and
		/// optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to
		/// release only unmanaged resources.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
				return;

			// Detaching from the resolver first stops a late establishment from re-subscribing to
			// presence after disposal.
			EndpointResolver.EndpointEstablished -= OnLocalEndpointEstablished;

			// The null check covers disposal before any endpoint was established, when nothing was
			// subscribed.
			if (localOwnerPresence != null)
				localOwnerPresence.SubscriberNotificationReceived -= OnSubscriberNotificationReceived;
		}

		/// <summary>
		/// Acknowledges the given subscriber.
		/// </summary>
		/// <param name="subscriber">The <see cref="User"/> that has subscribed.</param>
		protected async void AcknowledgeSubscriber(User subscriber)
		{
			AssertionHelper.NotNull(subscriber, nameof(subscriber));

			try
			{
				var userIdWithoutSipPrefix = subscriber.Id.Substring("sip:".Length);

				Logger.Verbose("Attempting to acknowledge remote subscriber notification from user '{0}' using " +
				               "identifier '{1}'.", subscriber.Id, userIdWithoutSipPrefix);

				// As an async void method, any exception not caught below is raised on the
				// synchronization context and cannot be observed by the caller.
				await EndpointResolver.Dependency.LocalOwnerPresence.AcknowledgeSubscriberAsync(userIdWithoutSipPrefix);

				Logger.Info("Acknowledged remote subscriber notification from user '{0}'.", userIdWithoutSipPrefix);
			}
			catch (ArgumentException argumentException)
			{
				Logger.Error("Could not acknowledge remote subscriber notification for '{0}'. See the exception for " +
				             "details.", argumentException, subscriber.Id);
			}
			catch (InvalidOperationException invalidOperationException)
			{
				Logger.Error("Could not acknowledge remote subscriber notification for '{0}'. See the exception for " +
				             "details.", invalidOperationException, subscriber.Id);
			}
			catch (WrappedPublishSubscribeException wrappedPublishSubscribeException)
			{
				Logger.Error("Could not acknowledge remote subscriber notification for '{0}'. See the exception for " +
				             "details.", wrappedPublishSubscribeException, subscriber.Id);
			}
			catch (WrappedRealTimeException wrappedRealTimeException)
			{
				Logger.Error("Could not acknowledge remote subscriber notification for '{0}'. See the exception for " +
				             "details.", wrappedRealTimeException, subscriber.Id);
			}
		}

		/// <summary>
		/// Raises the <see cref="SubscriberNotificationReceived"/> event.
		/// </summary>
		/// <param name="subscribers">The subscribers that represents the notification.</param>
		protected void RaiseSubscriberNotificationReceived(IEnumerable<User> subscribers)
		{
			AssertionHelper.NotNull(subscribers, nameof(subscribers));

			EventUtilities.SafeRaise(
				this, ref SubscriberNotificationReceived, new SubscriberNotificationEventArgs(subscribers));
		}

		/// <summary>
		/// Gets the unacknowledged <see cref="User"/> instances from the given subscribers.
		/// </summary>
		/// <param name="subscribers">The subscribers from the notification.</param>
		/// <returns>
		/// A collection of all the unacknowledged <see cref="User"/> instances created from the given subscribers.
		/// </returns>
		private static IEnumerable<User> GetUnacknowledgedUsers(IEnumerable<WrappedSubscriber> subscribers)
		{
			AssertionHelper.NotNull(subscribers, nameof(subscribers));

			// Deferred query: the filter and User creation run each time the result is enumerated,
			// so callers materialize it once.
			return subscribers.Where(s => !s.IsAcknowledged).Select(GetUserFromSubscriber);
		}

		/// <summary>
		/// Gets a <see cref="User"/> instance from the given subscriber.
		/// </summary>
		/// <param name="subscriber">The <see cref="WrappedSubscriber"/> with properties to use for the created <see cref="User"/>.</param>
		/// <returns>
		/// A new <see cref="User"/> based on wrapped subscriber.
		/// </returns>
		private static User GetUserFromSubscriber(WrappedSubscriber subscriber)
		{
			AssertionHelper.NotNull(subscriber, nameof(subscriber));

			var userId = subscriber.Id;

			// The subscriber ID does not include 'sip:' when subscribing from an external endpoint.
			if (!userId.StartsWith("sip:", StringComparison.Ordinal))
				userId = "sip:" + userId;

			// An empty or missing display name yields a user with no metadata rather than an empty
			// name.
			var userMetadata = !String.IsNullOrEmpty(subscriber.DisplayName)
				? new DisplayNameMetadata(subscriber.DisplayName).ToEnumerable<IUserMetadata>()
				: Enumerable.Empty<IUserMetadata>();

			return new User(userId, userMetadata);
		}

		/// <summary>
		/// Handles the subscriber notification received event by checking of the notification contains a newly
		/// added subscriber and if so requests authorization.
		/// </summary>
		private void OnSubscriberNotificationReceived(object sender, WrappedSubscriberNotificationEventArgs subscriberNotificationEventArgs)
		{
			Logger.Verbose("Handling subscriber notification of '{0}' subscribers by determining unacknowledged " +
			               "subscribers.", subscriberNotificationEventArgs.Subscribers.Count());

			// Materialized once so the count check and the handler see the same users.
			var unacknowledgedUsers = GetUnacknowledgedUsers(subscriberNotificationEventArgs.Subscribers).ToList();

			// Notifications where every subscriber is already acknowledged never reach
			// HandleUnacknowledgedSubscribers.
			if (unacknowledgedUsers.Count == 0)
			{
				Logger.Verbose("Abandoning process of handling unacknowledged subscribers as all '{0}' given " +
				               "subscribers are acknowledged.", subscriberNotificationEventArgs.Subscribers.Count());

				return;
			}

			HandleUnacknowledgedSubscribers(unacknowledgedUsers);
		}

		/// <summary>
		/// Handles establishment of a local endpoint.
		/// </summary>
		private void OnLocalEndpointEstablished(object sender, EventArgs eventArgs)
		{
			// Kept in a field so Dispose can unsubscribe from the same presence object even if the
			// resolver later supplies another endpoint.
			localOwnerPresence = EndpointResolver.Dependency.LocalOwnerPresence;
			localOwnerPresence.SubscriberNotificationReceived += OnSubscriberNotificationReceived;
		}

		/// <summary>
		/// Local owner presence supplied by the endpoint.
		/// </summary>
		private IWrappedLocalOwnerPresence localOwnerPresence;
	}
}
