/*
 * Tracks remote users' presence through a remote presence view obtained from the local endpoint,
 * and turns the view's callbacks into three events of its own. The constructor hooks endpoint
 * establishment. Only when that fires is the view created and its notification and state-change
 * events wired, so SubscribeAsync and UnsubscribeAsync throw InvalidOperationException before
 * then. Both calls hand targets to the view synchronously and return a completed task. Outcomes
 * arrive later through OnSubscriptionStateChanged, which maps each target's state transition to a
 * failure or a subscribed/unsubscribed event, and OnPresenceNotificationReceived, which resolves
 * metadata per user and raises UserMetadataReceived. Dispose detaches the endpoint handler and the
 * current view's handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Presence;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Represents a manager responsible for subscribing and publishing to presence.
    /// </summary>
    internal sealed class PresenceSubscriptionManager : IPresenceSubscriptionManager
    {
        /// <summary>
        /// Resolver of the relevant local endpoint dependency.
        /// </summary>
        private readonly IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver;

        /// <summary>
        /// Resolver of metadata from presence information.
        /// </summary>
        private readonly IPresenceMetadataResolver presenceMetadataResolver;

        /// <summary>
        /// The remote presence view dependency.
        /// </summary>
        private IWrappedRemotePresenceView remotePresenceView;

        /// <summary>
        /// The disposal flag to use when disposing the managed state of the object.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Presence Subscription Manager");

        /// <summary>
        /// Raised when data regarding remote user is received.
        /// </summary>
        public event EventHandler<RemoteUserMetadataReceivedEventArgs> UserMetadataReceived;

        /// <summary>
        /// Raised once per target whose subscription moved from Subscribing straight to
        /// Unsubscribing, carrying the normalized user ID and the UserDoesNotExist reason.
        /// </summary>
        public event EventHandler<UserSubscriptionFailedEventArgs> UserSubscriptionFailed;

        /// <summary>
        /// Raised with true when a target's state becomes Subscribed, and with false when a target
        /// that was Subscribed moves to any other state.
        /// </summary>
        public event EventHandler<UserSubscriptionStateChangedEventArgs> UserSubscriptionStateChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceSubscriptionManager" /> class.
        /// </summary>
        public PresenceSubscriptionManager(IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver, IPresenceMetadataResolver presenceMetadataResolver)
        {
            AssertionHelper.NotNull(localEndpointResolver, "localEndpointResolver");
            AssertionHelper.NotNull(presenceMetadataResolver, "presenceMetadataResolver");
            this.localEndpointResolver = localEndpointResolver;
            this.presenceMetadataResolver = presenceMetadataResolver;
            // Attaching here is what later populates remotePresenceView; until this event fires
            // the view stays null and every subscribe or unsubscribe call throws.
            this.localEndpointResolver.EndpointEstablished += this.OnEndpointEstablished;
        }

        /// <summary>
        /// Subscribes to users asynchronously.
        /// </summary>
        /// <exception cref="PresencePublishSubscribeException">Raised if an error occurs when subscribing. See the inner exception for details.</exception>
        public Task SubscribeAsync(IEnumerable<string> userIds, SubscriptionMode subscriptionMode)
        {
            AssertionHelper.NotNull(userIds, "userIds");
            this.disposalFlag.AssertNotDisposed("Cannot subscribe to presence as this instance has been disposed.");
            // The view only exists after OnEndpointEstablished has run at least once, so this
            // guards calls made before the endpoint is up.
            if (this.remotePresenceView == null)
            {
                throw new InvalidOperationException("Cannot subscribe to users as the endpoint is not established.");
            }

            // For Transient mode, one new context object is created and shared by every target in
            // this call; any other mode leaves SubscriptionContext null. Each user ID becomes one
            // target wrapping an address built from the ID as given, and ToList enumerates userIds
            // once here.
            var wrappedRemoteSubscriptionContext = subscriptionMode != SubscriptionMode.Transient ? null : new WrappedRemoteSubscriptionContext();
            var remoteSubscriptionTarget =
                userIds.Select(u => new WrappedRemotePresentitySubscriptionTarget(new WrappedRealTimeAddress(u), null){SubscriptionContext = wrappedRemoteSubscriptionContext}).ToList();

            try
            {
                // Only starts the subscription; the outcome comes back later as
                // SubscriptionStateChanged and PresenceNotificationReceived callbacks, not through
                // this call.
                this.remotePresenceView.StartSubscribingToPresentities(remoteSubscriptionTarget);
            }
            catch (ArgumentException e)
            {
                // The view reports a batch with no new targets as an ArgumentException. That case
                // is told apart from other argument errors by this message text, then rethrown as
                // PresencePublishSubscribeException with reason UsersAlreadySubscribed and the
                // full userIds, so callers can handle re-subscribing separately.
                if (e.Message.Contains("target list did not contain any new targets"))
                {
                    throw new PresencePublishSubscribeException(
                        "Failed to subscribe to the given users as the users did not contain any new targets. See the inner exception for details.",
                        e,
                        userIds,
                        PresencePublishSubscribeFailureReason.UsersAlreadySubscribed);
                }

                // Any other ArgumentException is rewrapped against the userIds parameter, with the
                // original as the inner exception.
                throw new ArgumentException("Failed to subscribe to users as the given user IDs were invalid. See the inner exception for details.", "userIds", e);
            }
            catch (InvalidOperationException e)
            {
                // State errors from the view keep their type, wrapped with the original as the
                // inner exception.
                throw new InvalidOperationException("Failed to subscribe users as the operation is invalid in the current state. See the inner exception for details.", e);
            }

            // Nothing is awaited, so the task is already complete. Completion means the view
            // accepted the request, not that any user is subscribed.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Unsubscribes from users asynchronously.
        /// </summary>
        /// <exception cref="ArgumentException">Raised if invalid user IDs were supplied. See the inner exception for details.</exception>
        /// <exception cref="InvalidOperationException">Raised if the operation is invalid in the current state. See the inner exception for details.</exception>
        public Task UnsubscribeAsync(IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(userIds, "userIds");
            this.disposalFlag.AssertNotDisposed("Cannot unsubscribe to presence as this instance has been disposed.");
            if (this.remotePresenceView == null)
            {
                throw new InvalidOperationException("Cannot unsubscribe from users as the endpoint is not established.");
            }

            try
            {
                // Unlike SubscribeAsync, the raw ID sequence goes straight to the view, with no
                // target objects or subscription context.
                this.remotePresenceView.StartUnsubscribingToPresentities(userIds);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException("Failed to unsubscribe to users as invalid user IDs were supplied. See the inner exception for details.", "userIds", e);
            }
            catch (InvalidOperationException e)
            {
                throw new InvalidOperationException("Failed to unsubscribe to users. See the inner exception for details.", e);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Disposes the presence manager instance.
        /// </summary>
        public void Dispose()
        {
            // TrySet makes Dispose idempotent: only the first call proceeds, and later calls
            // return immediately.
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            // Detaching first stops a later endpoint establishment from creating and wiring a new
            // view after disposal.
            this.localEndpointResolver.EndpointEstablished -= this.OnEndpointEstablished;
            // The view is null when the endpoint never became established, and then there is
            // nothing else to release.
            if (this.remotePresenceView != null)
            {
                this.remotePresenceView.PresenceNotificationReceived -= this.OnPresenceNotificationReceived;
                this.remotePresenceView.SubscriptionStateChanged -= this.OnSubscriptionStateChanged;
                this.remotePresenceView.UnregisterEventHandlers();
            }
        }

        /// <summary>
        /// Handler for the local endpoint being established. Sets up the remote presence view.
        /// </summary>
        /// <exception cref="RealTimeException">A real time exception has occurred.</exception>
        private void OnEndpointEstablished(object sender, EventArgs eventArgs)
        {
            Logger.Verbose("Handling establishment of local endpoint by initializing extended presence subscription strategy with new remote presence view.");
            // Each establishment creates a fresh view and overwrites the field, so later subscribe
            // and unsubscribe calls go to the newest view.
            this.remotePresenceView = this.localEndpointResolver.Dependency.CreateRemotePresenceView();
            // These two handlers are the ones detached in Dispose.
            this.remotePresenceView.PresenceNotificationReceived += this.OnPresenceNotificationReceived;
            this.remotePresenceView.SubscriptionStateChanged += this.OnSubscriptionStateChanged;
        }

        private void OnSubscriptionStateChanged(object sender, WrappedRemoteSubscriptionStateChangedEventArgs remoteSubscriptionStateChangedEventArgs)
        {
            IDictionary<WrappedRealTimeAddress, WrappedRemotePresentityStateChange> stateChanges = remoteSubscriptionStateChangedEventArgs.SubscriptionStateChanges;
            Logger.Verbose("Handling presence subscription state change for '{0}' users by inspecting for failed subscriptions.", stateChanges.Count);
            foreach (KeyValuePair<WrappedRealTimeAddress, WrappedRemotePresentityStateChange> stateChange in stateChanges)
            {
                // Keys are addresses. The URI is normalized as a private-chat ID, so these events
                // report the same ID form as UserMetadataReceived.
                string userId = ChatIdHelper.NormalizeAndValidate(stateChange.Key.Uri, ChatType.Private);
                WrappedRemotePresentitySubscriptionState previousState = stateChange.Value.PreviousState;
                WrappedRemotePresentitySubscriptionState currentState = stateChange.Value.State;
                WrappedRemotePresentitySubscriptionStateTransitionReason transitionReason = stateChange.Value.TransitionReason;
                // Branch order decides the event. Subscribing to Unsubscribing raises a failure.
                // Subscribing to Subscribed raises a state change with true. Subscribed to
                // Unsubscribing raises a state change with false. Unsubscribing to Subscribing
                // matches none of these, so it is only logged.
                if (previousState == WrappedRemotePresentitySubscriptionState.Subscribing &&
                    currentState == WrappedRemotePresentitySubscriptionState.Unsubscribing)
                {
                    Logger.Verbose(
                        "Handling presence subscription changed from '{0}' to '{1}' for target '{2}' reason: '{3}' by raising subscription failure event as the transition indicates that the remote user does not exist.",
                        previousState,
                        currentState,
                        userId,
                        transitionReason);
                    // The transition reason is logged but is not carried in any of the raised
                    // events.
                    EventUtilities.SafeRaise(this, ref this.UserSubscriptionFailed, () => new UserSubscriptionFailedEventArgs(userId, PresencePublishSubscribeFailureReason.UserDoesNotExist));
                }
                else if (currentState == WrappedRemotePresentitySubscriptionState.Subscribed)
                {
                    Logger.Verbose(
                        "Handling presence subscription changed from '{0}' to '{1}' for target '{2}' reason: '{3}' by raising subscription state changed event to subscribed.",
                        previousState,
                        currentState,
                        userId,
                        transitionReason);
                    EventUtilities.SafeRaise(this, ref this.UserSubscriptionStateChanged, new UserSubscriptionStateChangedEventArgs(userId, true));                    
                }
                else if (previousState == WrappedRemotePresentitySubscriptionState.Subscribed)
                {
                    Logger.Verbose(
                        "Handling presence subscription changed from '{0}' to '{1}' for target '{2}' reason: '{3}' by raising subscription state changed event to not subscribed.",
                        previousState,
                        currentState,
                        userId,
                        transitionReason);
                    EventUtilities.SafeRaise(this, ref this.UserSubscriptionStateChanged, new UserSubscriptionStateChangedEventArgs(userId, false));
                }
                else
                {
                    Logger.Verbose(
                        "Handling presence subscription changed from '{0}' to '{1}' for target '{2}' reason: '{3}' by taking no action.",
                        previousState,
                        currentState,
                        userId,
                        transitionReason);
                }
            }
        }

        /// <summary>
        /// Handler for the presence being received by the local endpoint. Parses the presence to obtain metdata.
        /// </summary>
        /// <exception cref="RealTimeException">A real time exception has occurred.</exception>
        private void OnPresenceNotificationReceived(object sender, WrappedRemotePresentitiesNotificationEventArgs remotePresentitiesNotificationEventArgs)
        {
            IEnumerable<WrappedRemotePresentityNotification> remotePresentityNotifications = remotePresentitiesNotificationEventArgs.Notifications;
            // Count() enumerates the notification sequence once just for this log line, before the
            // loop enumerates it again.
            Logger.Verbose("Beginning processing of '{0}' remote presence notifications by extracting user metadata.", remotePresentityNotifications.Count());
            foreach (WrappedRemotePresentityNotification remotePresentityNotification in remotePresentityNotifications)
            {
                // The ID is normalized the same way as in OnSubscriptionStateChanged, so events
                // from both handlers can be matched by user ID.
                string userId = ChatIdHelper.NormalizeAndValidate(remotePresentityNotification.PresentityUri, ChatType.Private);
                WrappedAggregatedPresenceState aggregatedPresenceState = remotePresentityNotification.AggregatedPresenceState;
                WrappedNote personalNote = remotePresentityNotification.PersonalNote;
                WrappedNote outOfOfficeNote = remotePresentityNotification.OutOfOfficeNote;
                WrappedContactCard contactCard = remotePresentityNotification.ContactCard;
                WrappedSourceNetwork sourceNetwork = remotePresentityNotification.SourceNetwork;
                IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories = remotePresentityNotification.PresenceCategories;
                Logger.Verbose(
                    "Extracting metadata for user '{0}' from {1}aggregated presence state, {2}personal note, {3}out-of-office note, source network '{4}' and {5}contact card.",
                    userId,
                    aggregatedPresenceState == null ? "no " : string.Empty,
                    personalNote == null ? "no " : string.Empty,
                    outOfOfficeNote == null ? "no " : string.Empty,
                    sourceNetwork,
                    contactCard == null ? "no " : string.Empty);

                // The notes, contact card and aggregated state may each be null, as the log above
                // allows for. All of them go to the resolver unchanged, together with the source
                // network and categories.
                IEnumerable<IUserMetadata> userMetadata = this.presenceMetadataResolver.ExtractMetadata(userId, contactCard, personalNote, outOfOfficeNote, sourceNetwork, aggregatedPresenceState, presenceCategories);
                UserMetadataUpdate userMetadataUpdate = new UserMetadataUpdate(userId, userMetadata);
                // Status defaults to NonExistent and changes only if the resolver produced an
                // ExternalStateMetadata item; if there are several, only the first counts. For
                // example, metadata holding one with IsExternal false yields Internal, and
                // metadata without one yields NonExistent.
                RemoteUserStatus remoteUserStatus = RemoteUserStatus.NonExistent;
                ExternalStateMetadata externalStateMetadata = userMetadata.OfType<ExternalStateMetadata>().FirstOrDefault();
                if (externalStateMetadata != null)
                {
                    remoteUserStatus = externalStateMetadata.IsExternal ? RemoteUserStatus.External : RemoteUserStatus.Internal;
                }

                Logger.Verbose("Raising metadata received event with resolved metadata update '{0}' and remote user status '{1}'.", userMetadataUpdate, remoteUserStatus);
                // One event is raised per notification, even when the resolver returned no
                // metadata items.
                EventUtilities.SafeRaise(this, ref this.UserMetadataReceived, new RemoteUserMetadataReceivedEventArgs(userMetadataUpdate, remoteUserStatus));
            }
        }
    }
}
