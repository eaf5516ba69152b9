/*
 * Routes photo downloads to a downloader chosen per photo ID, and runs photo uploads one queued
 * operation at a time through an operation buffer. Construction starts Initialize without awaiting
 * it. Initialize waits for the local endpoint, works out once whether setting a photo is allowed,
 * stores that answer in a task completion source and raises SetUserPhotoPermissionChanged. Each
 * queued upload waits on that stored answer, uploads to Exchange through the coordinator, then
 * publishes presence categories that carry a freshly generated hash. Dispose stops new requests
 * and cancels buffered uploads.
 */
namespace CaldaVex.Core.Ucma.UserPhotos
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Infrastructure.Exchange;
    using CaldaVex.Core.Infrastructure.Exchange.Runtime;
    using CaldaVex.Core.Ucma.Presence;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;

    /// <summary>
    /// The default implementation of an <see cref="IUserPhotoTransferManager"/>.
    /// </summary>
    internal sealed class UserPhotoTransferManager : IUserPhotoTransferManager
    {
        /// <summary>
        /// The user photo download strategy.
        /// </summary>
        private readonly IUserPhotoDownloadStrategy userPhotoDownloadStrategy;

        /// <summary>
        /// The GUID provider.
        /// </summary>
        private readonly IUniqueIdProvider guidProvider;

        /// <summary>
        /// A value indicating whether user photo upload is supported globally as per the start-up configuration.
        /// </summary>
        private readonly bool isSetUserPhotoEnabled;

        /// <summary>
        /// The Exchange services coordinator.
        /// </summary>
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;

        /// <summary>
        /// The local endpoint resolver.
        /// </summary>
        private readonly IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver;

        /// <summary>
        /// The presence category generator.
        /// </summary>
        private readonly IPresenceCategoryGenerator presenceCategoryGenerator;

        /// <summary>
        /// The asynchronous operation buffer.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

        /// <summary>
        /// The disposal flag.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("UserPhotoTransferManager");

        /// <summary>
        /// Completes when permissions to perform various operations are established.
        /// </summary>
        private readonly TaskCompletionSource<bool> publishCanSetUserPhotoPermissionsTaskCompletionSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPhotoTransferManager"/> class.
        /// </summary>
        /// <param name="localEndpointResolver">
        /// The local endpoint resolver.
        /// </param>
        /// <param name="userPhotoDownloadStrategy">
        /// The user photo download strategy.
        /// </param>
        /// <param name="exchangeServicesCoordinator">
        /// The Exchange services coordinator.
        /// </param>
        /// <param name="guidProvider">
        /// The GUID provider.
        /// </param>
        /// <param name="presenceCategoryGenerator">
        /// The presence category generator.
        /// </param>
        /// <param name="asyncOperationBuffer">
        /// The asynchronous operation buffer.
        /// </param>
        /// <param name="isSetUserPhotoEnabled">
        /// A value indicating whether user photo upload is supported globally as per the start-up configuration.
        /// </param>
        public UserPhotoTransferManager(IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver, IUserPhotoDownloadStrategy userPhotoDownloadStrategy, IExchangeServicesCoordinator exchangeServicesCoordinator, IUniqueIdProvider guidProvider, IPresenceCategoryGenerator presenceCategoryGenerator, ISimpleAsyncOperationBuffer asyncOperationBuffer, bool isSetUserPhotoEnabled)
        {
            AssertionHelper.NotNull(localEndpointResolver, "localEndpointResolver");
            AssertionHelper.NotNull(userPhotoDownloadStrategy, "userPhotoDownloadStrategy");
            AssertionHelper.NotNull(guidProvider, "guidProvider");
            AssertionHelper.NotNull(presenceCategoryGenerator, "presenceCategoryGenerator");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");

            this.localEndpointResolver = localEndpointResolver;
            this.userPhotoDownloadStrategy = userPhotoDownloadStrategy;
            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            this.guidProvider = guidProvider;
            this.presenceCategoryGenerator = presenceCategoryGenerator;
            this.asyncOperationBuffer = asyncOperationBuffer;
            this.isSetUserPhotoEnabled = isSetUserPhotoEnabled;

            // The completion source must exist before Initialize runs, because every path through
            // Initialize ends by completing it in DeclareSetUserPhotoPermission.
            this.publishCanSetUserPhotoPermissionsTaskCompletionSource = new TaskCompletionSource<bool>();

            // Not awaited: the constructor returns as soon as Initialize reaches its first
            // unfinished await, which is the endpoint establishment promise.
            this.Initialize();
        }

        /// <summary>
        /// Occurs when permission to set the user photo has changed.
        /// </summary>
        /// <remarks>
        /// Indicates whether the context-bound remote user is able to set their user photo in Microsoft Exchange.
        /// </remarks>
        public event EventHandler<SetUserPhotoPermissionChangedEventArgs> SetUserPhotoPermissionChanged;

        /// <summary>
        /// Disposes of the object.
        /// </summary>
        public void Dispose()
        {
            // The buffer is cancelled only when TrySet returns true, so calling Dispose again does
            // not cancel it again.
            if (this.disposalFlag.TrySet())
            {
                // Cancels the uploads held in the buffer; downloads never pass through the buffer
                // and are not affected.
                this.asyncOperationBuffer.CancelAll(true);
            }
        }

        /// <summary>
        /// Initializes a user photo download with a given source photo ID.
        /// </summary>
        /// <param name="photoId">
        /// The photo ID.
        /// </param>
        /// <returns>
        /// The user photo transfer manager.
        /// </returns>
        public Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(IPhotoId photoId)
        {
            AssertionHelper.NotNull(photoId, "photoId");

            // This only blocks new downloads after disposal; a download task already returned
            // keeps running.
            this.disposalFlag.AssertNotDisposed($"Unable to initialize user photo download for photo '{photoId}' as the transfer manager has been disposed.");

            // With UserPhotoDownloadStrategy, an ID that is not a URI, Active Directory or
            // Exchange photo ID throws ArgumentException here, before anything is logged.
            IUserPhotoDownloader downloader = this.userPhotoDownloadStrategy.GetUserPhotoDownloader(photoId);

            Logger.Verbose("Initializing user photo download for photo ID '{0}' with obtained photo downloader '{1}'.", photoId, downloader);

            // The downloader's task is returned without awaiting it. For the shown result types,
            // the caller must call NotifyOfCompletion on the result to dispose of the HTTP
            // response behind the photo stream.
            return downloader.InitializeUserPhotoDownloadAsync(photoId);
        }

        /// <summary>
        /// Sets the user photo of the context-bound user.
        /// </summary>
        /// <param name="content">
        /// The photo content.
        /// </param>
        /// <param name="cancellationToken">
        /// A cancellation token from which to observe cancellation.
        /// </param>
        /// <returns>
        /// A task.
        /// </returns>
        public async Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(content, "content");

            this.disposalFlag.AssertNotDisposed("Unable to set user photo as the transfer manager has been disposed.");

            // DoSetUserPhotoAsync is not started here but only when the buffer runs the operation.
            // The caller's stream and token are captured, so the stream must stay open until the
            // returned task ends. The non-void wrapper adapts the plain Task to
            // IAsyncOperation<object>.
            IAsyncOperation<object> asyncOperation = AsyncOperationFactory.FromFunction<object>(() => TaskHelper.ExecuteAsNonVoidOperationAsync(() => this.DoSetUserPhotoAsync(content, cancellationToken)));

            try
            {
                // Completes when the buffered operation finishes, so the caller observes the
                // outcome of the real upload and not merely its queuing.
                await this.asyncOperationBuffer.EnqueueAsync(asyncOperation);
            }
            catch (TaskCanceledException tce)
            {
                // Only TaskCanceledException is converted here, for example when Dispose cancels
                // queued work; any other exception from the operation surfaces unchanged.
                throw new OperationCanceledException("Unable to set user photo as the operation was cancelled.", tce);
            }
        }

        /// <summary>
        /// Sets the user photo of the context-bound user.
        /// </summary>
        /// <param name="content">
        /// The photo content.
        /// </param>
        /// <param name="cancellationToken">
        /// A cancellation token from which to observe cancellation.
        /// </param>
        /// <returns>
        /// A task.
        /// </returns>
        private async Task DoSetUserPhotoAsync(Stream content, CancellationToken cancellationToken)
        {
            Logger.Verbose("Beginning operation to set user photo by awaiting declaration of set user photo permissions.");

            // Holds every upload until Initialize has declared the permission. The result is false
            // when the start-up configuration disables uploads, when Exchange reports no support,
            // or when the support check threw. Once set, the task stays complete, so later uploads
            // pass this point at once.
            if (!await this.publishCanSetUserPhotoPermissionsTaskCompletionSource.Task)
            {
                // Uploads are refused here without contacting Exchange at all.
                throw new NotSupportedException("Failed to upload the user photo as this operation is not supported.");
            }

            Logger.Verbose("Handling receipt of set user photo permission by initiating Exchange upload.");

            try
            {
                // The caller's cancellation token reaches only this call; the presence publication
                // below does not receive it.
                await this.exchangeServicesCoordinator.SetUserPhotoAsync(content, cancellationToken);
            }
            catch (ExchangeRequestException ere)
            {
                // Converts each Exchange failure reason into an upload failure reason, for example
                // FileSizeExceeded becomes TooLarge and MailboxNotFound becomes NoMailbox.
                // Exceptions of other types from the coordinator are not caught here.
                switch (ere.FailureReason)
                {
                    case ExchangeRequestFailureReason.Authentication:
                        throw new UserPhotoUploadException("Failed to upload user photo as it failed to authenticate with the exchange server due to invalid credentials. See inner exception for details.", ere, UserPhotoUploadFailureReason.Unauthorized);
                    case ExchangeRequestFailureReason.Response:
                        throw new UserPhotoUploadException("Failed to upload user photo as there was an error with the request made to the exchange server. See inner exception for details.", ere, UserPhotoUploadFailureReason.InvalidRequest);
                    case ExchangeRequestFailureReason.Unavailable:
                        throw new UserPhotoUploadException("Failed to upload user photo as there was an infrastructural issue with the exchange server. See the inner exception for details.", ere, UserPhotoUploadFailureReason.Infrastructure);
                    case ExchangeRequestFailureReason.FileTypeNotSupported:
                        throw new UserPhotoUploadException("Failed to upload user photo as an invalid file was uploaded to the underlying system. See the inner exception for details.", ere, UserPhotoUploadFailureReason.InvalidFileFormat);
                    case ExchangeRequestFailureReason.FileSizeExceeded:
                        throw new UserPhotoUploadException("Failed to upload user photo as the uploaded photo size exceeds the file size limit imposed by the underlying system. See the inner exception for details.", ere, UserPhotoUploadFailureReason.TooLarge);
                    case ExchangeRequestFailureReason.BelowMinimumFileSize:
                        throw new UserPhotoUploadException("Failed to upload user photo as the uploaded photo is below the minimum size imposed by the the underlying system. See inner exception for details.", ere, UserPhotoUploadFailureReason.TooSmall);
                    case ExchangeRequestFailureReason.FileNotAnImage:
                        throw new UserPhotoUploadException("Failed to upload user photo as the uploaded file is not an image. See inner exception for details.", ere, UserPhotoUploadFailureReason.NotAnImage);
                    case ExchangeRequestFailureReason.MailboxNotFound:
                        throw new UserPhotoUploadException("Failed to upload user photo as the user has no mailbox. See inner exception for details.", ere, UserPhotoUploadFailureReason.NoMailbox);
                    // Any failure reason not listed above, including ones added to the enumeration
                    // later, becomes Unknown.
                    default:
                        throw new UserPhotoUploadException(
                            "Failed to upload user photo as there was an error with the request made to the underlying system. See the inner exception for details.",
                            ere,
                            UserPhotoUploadFailureReason.Unknown);
                }
            }

            // These values are read only for logging; the category generator below reads the same
            // coordinator properties again.
            string exchangeServicesUrl = this.exchangeServicesCoordinator.ExchangeServicesUrl;
            string userEmailAddress = this.exchangeServicesCoordinator.EmailAddress;

            Logger.Info(
                "User photo has been set in Exchange. The presence category will now be published for user email '{0}' and Exchange services URL '{1}'.",
                userEmailAddress,
                exchangeServicesUrl);

            // The endpoint is taken after the Exchange upload; Initialize has already awaited its
            // establishment before any upload can get this far.
            IWrappedLocalEndpoint localEndpoint = this.localEndpointResolver.Dependency;

            try
            {
                // A new unique ID per upload is used as the photo hash, so two uploads of the same
                // image still publish different hash values.
                string photoHash = this.guidProvider.GetNewUniqueId();

                // The categories are built from the Exchange services URL, the user's email
                // address and the hash, then logged and published as one set.
                var publicationCategories = this
                    .presenceCategoryGenerator
                    .GetUserPhotoPublicationCategories(this.exchangeServicesCoordinator.ExchangeServicesUrl, this.exchangeServicesCoordinator.EmailAddress, photoHash);

                Logger.Verbose(
                    "Publishing presence categories '{0}' for user photo update for user with email address '{1}', Exchange services URL '{2}' and generated hash '{3}'.",
                    string.Join(", ", publicationCategories),
                    userEmailAddress,
                    exchangeServicesUrl,
                    photoHash);

                // Runs only after Exchange has accepted the photo. If publication fails, the photo
                // stays set in Exchange while the caller receives a PublicationFailure.
                await localEndpoint.LocalOwnerPresence.PublishPresenceAsync(publicationCategories);

                Logger.Info(
                    "Published presence categories '{0}' for user photo update for user  with email address '{1}', Exchange services URL '{2}' and generated hash '{3}'.",
                    string.Join(", ", publicationCategories),
                    userEmailAddress,
                    exchangeServicesUrl,
                    photoHash);
            }
            catch (WrappedPublishSubscribeException wpse)
            {
                // All three wrapped publication exceptions map to the same PublicationFailure
                // reason and differ only in the inner exception.
                throw new UserPhotoUploadException(
                    "Could not publish user photo update as the presence publication failed. See the inner exception for details.",
                    wpse,
                    UserPhotoUploadFailureReason.PublicationFailure);
            }
            catch (WrappedOperationFailureException wofe)
            {
                throw new UserPhotoUploadException(
                    "Could not publish user photo update for as the presence publication failed. See the inner exception for details.",
                    wofe,
                    UserPhotoUploadFailureReason.PublicationFailure);
            }
            catch (WrappedRealTimeException wrte)
            {
                throw new UserPhotoUploadException(
                    "Could not publish user photo update as the presence publication failed. See the inner exception for details.",
                    wrte,
                    UserPhotoUploadFailureReason.PublicationFailure);
            }
        }

        /// <summary>
        /// Initializes the instance and raises the relevant events.
        /// </summary>
        private async void Initialize()
        {
            Logger.Verbose("Initializing user photo transfer manager by awaiting endpoint establishment to determine set user photo permissions.");

            // Permission is never declared before the endpoint is established, so every queued
            // upload waits at least this long.
            await this.localEndpointResolver.EstablishmentPromise;

            // When uploads are disabled at start-up, Exchange is never initialized or queried.
            if (!this.isSetUserPhotoEnabled)
            {
                Logger.Verbose("Marking set-user-photo capability in user photo transfer manager as disabled as it was disabled in the start-up configuration.");

                // Declares false so that waiting uploads are released with NotSupportedException
                // instead of waiting forever.
                this.DeclareSetUserPhotoPermission(false);

                return;
            }

            // Starts as false, so any exception caught below leaves the capability disabled.
            bool isSetUserPhotoSupported = false;

            try
            {
                Logger.Verbose("Handling completion of local endpoint establishment by initializing Exchange web services coordinator to determine set-user-photo support.");

                // The coordinator is initialized before the capability query below, which depends
                // on that order.
                await this.exchangeServicesCoordinator.InitializeAsync();

                Logger.Verbose("Handling initialization of Exchange web services coordinator by determining set-user-photo support.");

                // Only a successful answer from Exchange can turn the capability on.
                isSetUserPhotoSupported = await this.exchangeServicesCoordinator.IsSetUserPhotoSupportedAsync();

                Logger.Verbose(
                    "Marking set-user-photo capability in user photo transfer manager as '{0}' as it is{1} supported by the Exchange environment.",
                    isSetUserPhotoSupported ? "Enabled" : "Disabled",
                    isSetUserPhotoSupported ? string.Empty : " not");
            }
            catch (ExchangeRequestException ere)
            {
                Logger.Error("Handling failure to determine set-user-photo support in Exchange by marking capability as disabled. See the exception for details.", ere);
            }
            catch (ExchangeServicesProvisionException esfe)
            {
                Logger.Error("Failed to determine set-user-photo support for local user '{0}' in Exchange. See the exception for details. The capability will be marked as disabled.", esfe);
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                Logger.Error("Failed to determine set-user-photo support for local user '{0}' in Exchange. See the exception for details. The capability will be marked as disabled.", objectDisposedException);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                Logger.Error("Failed to determine set-user-photo support for local user '{0}' in Exchange. See the exception for details. The capability will be marked as disabled.", invalidOperationException);
            }
            catch (TimeoutException timeoutException)
            {
                Logger.Error("Failed to determine set-user-photo support for local user '{0}' in Exchange. See the exception for details. The capability will be marked as disabled.", timeoutException);
            }
            catch (OperationCanceledException operationCanceledException)
            {
                Logger.Error("Failed to determine set-user-photo support for local user '{0}' in Exchange. See the exception for details. The capability will be marked as disabled.", operationCanceledException);
            }
            catch (Exception exception)
            {
                // This broad catch lets execution always reach the declaration below for any
                // exception thrown in the try block. Without it the completion source would never
                // complete, and every queued upload would wait on it indefinitely.
                Logger.Error("Failed to determine set-user-photo support in Exchange due to an unexpected error. See the exception for details. The capability will be marked as disabled.", exception);
            }

            // Reached once per instance on this path, after either a successful query or a logged
            // failure.
            this.DeclareSetUserPhotoPermission(isSetUserPhotoSupported);
        }

        /// <summary>
        /// Declares that the user is permitted to set their user photo, and raises the relevant event.
        /// </summary>
        /// <param name="isSetUserPhotoSupported">
        /// A value indicating whether set user photo is supported.
        /// </param>
        private void DeclareSetUserPhotoPermission(bool isSetUserPhotoSupported)
        {
            // Completing the task releases every upload waiting in DoSetUserPhotoAsync. SetResult
            // throws if the task is already complete, so this method must run at most once per
            // instance, as each path through Initialize ensures.
            this.publishCanSetUserPhotoPermissionsTaskCompletionSource.SetResult(isSetUserPhotoSupported);

            // The event is raised only after the task has completed, so a handler that starts an
            // upload finds the permission already decided.
            EventUtilities.SafeRaise(this, ref this.SetUserPhotoPermissionChanged, () => new SetUserPhotoPermissionChangedEventArgs(isSetUserPhotoSupported));
        }
    }
}
