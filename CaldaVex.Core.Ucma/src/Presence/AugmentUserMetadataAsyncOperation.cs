/*
 * Runs a user metadata augmenter over a user's existing metadata as an asynchronous operation that
 * completes with a boolean. On success it publishes the augmented metadata as a UserMetadataUpdate
 * through the event receival provider, and only then completes with true. Any failure is logged
 * and the operation completes with false instead of faulting. All inputs are fixed at
 * construction, so each instance handles one augmentation for one user.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// An implementation of <see cref="IAsyncOperation{T}"/> that facilitates augmenting user metadata.
    /// </summary>
    internal sealed class AugmentUserMetadataAsyncOperation : AbstractAsyncOperation<bool>
    {
        /// <summary>
        /// Produces the augmented metadata from the original metadata and the user ID.
        /// </summary>
        private readonly IUserMetadataAugmenter userMetadataAugmenter;

        /// <summary>
        /// Receives the UserMetadataUpdate built from the augmented metadata.
        /// </summary>
        private readonly IEventReceivalProvider<IUserMetadataUpdate> eventReceivalProvider;

        /// <summary>
        /// The metadata to augment, joined into the log messages before and after augmentation.
        /// </summary>
        private readonly IEnumerable<IUserMetadata> userMetadata;

        private readonly string userId;

        /// <summary>
        /// All four arguments are asserted, and the user ID must also be non-empty.
        /// </summary>
        public AugmentUserMetadataAsyncOperation(IUserMetadataAugmenter userMetadataAugmenter, IEventReceivalProvider<IUserMetadataUpdate> eventReceivalProvider, IEnumerable<IUserMetadata> userMetadata, string userId)
        {
            AssertionHelper.NotNull(userMetadataAugmenter, "userMetadataAugmenter");
            AssertionHelper.NotNull(eventReceivalProvider, "eventReceivalProvider");
            AssertionHelper.NotNull(userMetadata, "userMetadata");
            AssertionHelper.NotNullOrEmpty(userId, "userId");

            this.userMetadataAugmenter = userMetadataAugmenter;
            this.eventReceivalProvider = eventReceivalProvider;
            this.userMetadata = userMetadata;
            this.userId = userId;
        }

        /// <summary>
        /// Runs as async void, so an exception from the augmenter is caught here and the
        /// operation completes with a result of false.
        /// </summary>
        protected override async void DoProcess()
        {
            // The try block covers both the augmentation and the notification, so a failure in
            // either one completes the operation with false.
            try
            {
                Logger.Verbose("Beginning augmenting user metadata '{0}' for user '{1}' using user metadata augmenter '{2}'.", string.Join(", ", this.userMetadata), this.userId, this.userMetadataAugmenter);
                var augmentedUserMetadata = await this.userMetadataAugmenter.AugmentUserMetadataAsync(this.userMetadata, this.userId);

                Logger.Verbose("Handling completion of augmententation of user metadata '{0}' for user '{1}' by notifying of user metadata receival with augmented user metadata '{2}' and declaring operation as completed.", string.Join(", ", this.userMetadata), this.userId, string.Join(", ", augmentedUserMetadata));
                // The update is raised before CompleteWithResult(true), so receivers see the
                // augmented metadata before the operation reports success.
                this.eventReceivalProvider.NotifyEventReceived(new UserMetadataUpdate(this.userId, augmentedUserMetadata));
            }
            catch (Exception exception)
            {
                Logger.Error("Failed to augment user metadata for user '{0}'. See the exception for details.", exception, this.userId);
                this.CompleteWithResult(false);
                // Returning here keeps the code from reaching the success completion below, so the
                // operation completes only once.
                return;
            }

            // This is reached only when augmentation and notification both finished without
            // throwing.
            this.CompleteWithResult(true);
        }
    }
}
