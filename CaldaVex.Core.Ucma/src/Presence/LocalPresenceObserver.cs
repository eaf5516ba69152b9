/*
 * Turns presence notifications about the local user into user metadata updates and raises them as
 * LocalUserMetadataReceived. The constructor subscribes to the endpoint resolver. Once the local
 * endpoint becomes available, the observer hooks that endpoint's owner-presence notifications.
 * Each notification is converted into metadata by the presence metadata resolver and handed to the
 * augmentation manager, which reports the augmented result through its own event; this class then
 * raises that result again. Dispose detaches the handlers and disposes the augmentation manager.
 */
using System;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Implements a local presence observer.
    /// </summary>
    internal sealed class LocalPresenceObserver
        : ILocalPresenceObserver,
          IDisposable
    {
        // Dependencies

        private readonly IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver;
        private readonly IPresenceMetadataResolver              extendedPresenceMetadataResolver;
        /// <summary>
        /// Disposed by this observer in Dispose, along with detaching its event handler.
        /// </summary>
        private readonly ILocalUserMetadataAugmentationManager  localUserMetadataAugmentationManager;

        /// <summary>
        /// Initialize an instance of <see cref="LocalPresenceObserver"/>.
        /// </summary>
        /// <param name="localEndpointResolver">The local endpoint resolver.</param>
        /// <param name="extendedPresenceMetadataResolver">The unaugmented presence metadata resolver.</param>
        /// <param name="localUserMetadataAugmentationManager">The local user metadata augmentation manager.</param>
        public LocalPresenceObserver(IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver,
                                     IPresenceMetadataResolver               extendedPresenceMetadataResolver,
                                     ILocalUserMetadataAugmentationManager   localUserMetadataAugmentationManager)
        {
            // All three dependencies are checked before any is stored or subscribed to, so a null
            // argument leaves no handler attached.
            AssertionHelper.NotNull(localEndpointResolver, nameof(localEndpointResolver));
            AssertionHelper.NotNull(extendedPresenceMetadataResolver, nameof(extendedPresenceMetadataResolver));
            AssertionHelper.NotNull(localUserMetadataAugmentationManager, nameof(localUserMetadataAugmentationManager));

            this.localEndpointResolver             = localEndpointResolver;
            this.extendedPresenceMetadataResolver  = extendedPresenceMetadataResolver;
            this.localUserMetadataAugmentationManager = localUserMetadataAugmentationManager;

            // Presence notifications are hooked later, in OnDependencyAvailable, once the resolver
            // reports the local endpoint.
            this.localEndpointResolver.DependencyAvailable += OnDependencyAvailable;
            // This class receives augmented metadata only through this event, not from the
            // ProcessUserMetadataUpdate call.
            this.localUserMetadataAugmentationManager.UserMetadataReceived += OnAugmentationManagerUserMetadataReceived;
        }

        #region Implementation of ILocalPresenceObserver

        /// <summary>
        /// Fires when local user presence metadata update was received.
        /// </summary>
        public event EventHandler<UserMetadataReceivedEventArgs> LocalUserMetadataReceived;

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Perform tear-down.
        /// </summary>
        public void Dispose()
        {
            localEndpointResolver.DependencyAvailable -= OnDependencyAvailable;
            localUserMetadataAugmentationManager.UserMetadataReceived -= OnAugmentationManagerUserMetadataReceived;
            // The observer disposes the augmentation manager it was given, so that manager should
            // not be used after this observer is disposed.
            localUserMetadataAugmentationManager.Dispose();

            // If the endpoint never became available, Dependency is null and there is no
            // notification handler to remove.
            if (localEndpointResolver.Dependency?.LocalOwnerPresence != null)
            {
                localEndpointResolver.Dependency.LocalOwnerPresence.PresenceNotificationReceived -= OnPresenceNotificationReceived;
            }
        }

        #endregion

        #region Handlers of the IEndpointResolver<IWrappedLocalEndpoint>.DependencyAvailable event

        void OnDependencyAvailable(object sender, EventArgs eventArgs)
        {
            Logger.Verbose("Handling availability of local endpoint by initializing local presence observer.");

            // The endpoint is read from the resolver at this point, and the handler is attached to
            // that endpoint's LocalOwnerPresence.
            localEndpointResolver.Dependency.LocalOwnerPresence.PresenceNotificationReceived += OnPresenceNotificationReceived;
        }

        #endregion

        #region Handlers of the ILocalOwnerPresence.PresenceNotificationReceived event

        private void OnPresenceNotificationReceived(object sender, WrappedLocalPresentityNotificationEventArgs localPresentityNotificationEventArgs)
        {
            // Computed outside the try block so that both catch blocks can name the user in their
            // log messages; as a result, exceptions from normalization itself are not caught here.
            // The owner URI is validated as a private chat id.
            var normalizedUserId = ChatIdHelper.NormalizeAndValidate(localEndpointResolver.Dependency.OwnerUri, ChatType.Private);

            try
            {
                var contactInfo                  = localPresentityNotificationEventArgs.ContactCard;
                var personalNote                 = localPresentityNotificationEventArgs.PersonalNote;
                var outOfOfficeNote              = localPresentityNotificationEventArgs.OutOfOfficeNote;
                var aggregatedPresenceState      = localPresentityNotificationEventArgs.AggregatedPresenceState;
                var presenceCategories           = localPresentityNotificationEventArgs.PresenceCategories;
                // No source network is taken from the notification; None is always passed to the
                // resolver.
                var sourceNetwork                = WrappedSourceNetwork.None;

                // Each ternary yields either an empty string or "no ", so a notification with only
                // a personal note logs "no contact card, personal note, no out-of-office note and
                // no aggregated presence state". Presence categories are not mentioned.
                Logger.Verbose("Handling local presence notification of {0}contact card, {1}personal note, {2}out-of-office note and {3}aggregated presence state for user '{4}' by resolving local user metadata.",
                               contactInfo                != null ? string.Empty : "no ",
                               personalNote               != null ? string.Empty : "no ",
                               outOfOfficeNote            != null ? string.Empty : "no ",
                               aggregatedPresenceState    != null ? string.Empty : "no ",
                               normalizedUserId);

                var normalizedMetadata = extendedPresenceMetadataResolver.ExtractMetadata(normalizedUserId,
                                                                                          contactInfo,
                                                                                          personalNote,
                                                                                          outOfOfficeNote,
                                                                                          sourceNetwork,
                                                                                          aggregatedPresenceState,
                                                                                          presenceCategories);
                // An empty result means there is nothing to forward, so the augmentation manager
                // is not called.
                if (!normalizedMetadata.Any())
                {
                    Logger.Verbose("Ignoring local presence notification for for local user '{0}' as the update contains no user metadata.", normalizedUserId);
                    return;
                }

                Logger.Verbose("Instructing augmentation of resolved local user metadata '{0}' for local user '{1}'.", string.Join(", ", normalizedMetadata), normalizedUserId);

                // Subscribers see the metadata only when the augmentation manager raises
                // UserMetadataReceived, which is handled below.
                localUserMetadataAugmentationManager.ProcessUserMetadataUpdate(new UserMetadataUpdate(normalizedUserId, normalizedMetadata));
            }
            catch (ArgumentException aex)
            {
                // Only ArgumentException and InvalidOperationException from extraction or
                // augmentation are logged; exceptions of other types propagate to the code that
                // raised the notification.
                Logger.Error("Failed to handle local presence notification for user '{0}'. See the exception for details.", aex, normalizedUserId);
            }
            catch (InvalidOperationException iopex)
            {
                Logger.Error("Failed to handle local presence notification for user '{0}'. See the exception for details.", iopex, normalizedUserId);
            }
        }

        #endregion

        #region Handlers of the augmentation manager's UserMetadataReceived event

        private void OnAugmentationManagerUserMetadataReceived(object sender, UserMetadataReceivedEventArgs userMetadataReceivedEventArgs)
        {
            Logger.Verbose("Handling receival of local user metadata update '{0}' for local user '{1}' by raising metadata received event.",
                           string.Join(", ", userMetadataReceivedEventArgs.Update.Metadata), userMetadataReceivedEventArgs.Update.UserId);

            // The event field is passed by reference together with a factory for the args; the
            // lambda returns the augmentation manager's own event args instance, so that object is
            // passed on unchanged.
            EventUtilities.SafeRaise(this, ref LocalUserMetadataReceived, () => userMetadataReceivedEventArgs);
        }

        #endregion
    }
}
