/*
 * Base class for managers that publish the local user's presence through a resolved local
 * endpoint. The constructor listens for the endpoint being established. Once it is established,
 * the manager subscribes to local presence category notifications and, on the first notification,
 * calls the subclass's PublishInitialPresence. Every publication is queued on a shared async
 * operation buffer, and publication failures are translated into InvalidOperationException or
 * PresencePublishSubscribeException. Public operations are first checked against disposal,
 * endpoint state and the publication policy. Disposal cancels the queued operations and removes
 * both event handlers.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml;

    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;

    /// <summary>
    /// The base implementation of <see cref="ILocalPresenceManager"/>.        
    /// </summary>
    internal abstract class BaseLocalPresenceManager : ILocalPresenceManager, IDisposable
    {
        /// <summary>
        /// Subscribed to only after the endpoint is established, because initial presence needs a
        /// usable endpoint.
        /// </summary>
        private readonly ILocalPresenceCategoryObserver localPresenceCategoryObserver;
        /// <summary>
        /// Makes sure the cleanup in DoDispose runs at most once, and lets operations refuse to run
        /// after disposal.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Local Presence Manager");
        /// <summary>
        /// Set by the first category notification so that PublishInitialPresence runs once for each
        /// manager.
        /// </summary>
        private bool firstPresenceNotificationReceived;

        protected BaseLocalPresenceManager(
            SupportedModalities supportedModalities,
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            ClientDeviceType clientDeviceType,
            IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver,
            ILocalPresenceCategoryObserver localPresenceCategoryObserver,
            IPresencePublicationPolicy presencePublicationPolicy,
            IPresenceCategoryGenerator presenceCategoryGenerator)
        {
            AssertionHelper.NotNull(asyncOperationBuffer, nameof(asyncOperationBuffer));
            AssertionHelper.NotNull(localEndpointResolver, nameof(localEndpointResolver));
            AssertionHelper.NotNull(localPresenceCategoryObserver, nameof(localPresenceCategoryObserver));
            AssertionHelper.NotNull(presencePublicationPolicy, nameof(presencePublicationPolicy));
            AssertionHelper.NotNull(presenceCategoryGenerator, nameof(presenceCategoryGenerator));
            this.SupportedModalities = supportedModalities;
            this.ClientDeviceType = clientDeviceType;
            this.LocalEndpointResolver = localEndpointResolver;
            this.localPresenceCategoryObserver = localPresenceCategoryObserver;
            this.AsyncOperationBuffer = asyncOperationBuffer;
            this.PresencePublicationPolicy = presencePublicationPolicy;
            this.PresenceCategoryGenerator = presenceCategoryGenerator;

            // The subscription is made at construction so that an endpoint established at any
            // later time starts the flow of notifications that leads to initial presence.
            this.LocalEndpointResolver.EndpointEstablished += this.OnLocalEndpointEstablished;
        }

        protected IEndpointResolver<IWrappedLocalEndpoint> LocalEndpointResolver { get; }

        protected ISimpleAsyncOperationBuffer AsyncOperationBuffer { get; }

        protected SupportedModalities SupportedModalities { get; }

        protected ClientDeviceType ClientDeviceType { get; }

        protected IPresencePublicationPolicy PresencePublicationPolicy { get; }

        protected IPresenceCategoryGenerator PresenceCategoryGenerator { get; }

        public abstract Task ResetPresenceAsync();

        public abstract Task SetMachineStateAsync(PresenceState machineState);

        public abstract Task SetUserStateAsync(PresenceState userState);

        /// <summary>
        /// A null note is rejected but an empty note is allowed. This method is not async, so a
        /// failed check throws straight to the caller instead of through the returned task.
        /// </summary>
        public Task SetUserNoteAsync(string presenceNote)
        {
            AssertionHelper.NotNull(presenceNote, nameof(presenceNote));

            this.AssertValidPresenceOperation(PresenceOperationType.SetUserNote, "set user note");

            Logger.Verbose("Processing setting of user note of length '{0}' by queuing publication using publication grammar.", presenceNote.Length);
            // The note is published in turn with the other buffered operations, so it cannot
            // interleave with a concurrent category publication.
            return this.QueueAndSafelyExecutePresencePublicationOperation(
                AsyncOperationFactory.FromFunction(
                    (string pn) =>
                        {
                            Logger.Verbose("Processing queued action to publish presence note of length '{0}' using publication grammar.", pn.Length);
                            // The endpoint and its owner presence are read when the queued
                            // operation runs, not when it is queued.
                            return this.LocalEndpointResolver.Dependency.LocalOwnerPresence.PublishPresenceNoteAsync(presenceNote);
                        },
                    presenceNote),
                "set user note");
        }

        /// <summary>
        /// Standard dispose pattern; suppressing finalization is harmless because no finalizer is
        /// declared here.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called from the first local presence category notification. Subclasses decide what
        /// initial state to publish.
        /// </summary>
        protected abstract void PublishInitialPresence();

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                // We don't have any unmanaged resources.
                return;
            }

            // A second call to Dispose finds the flag already set and returns without repeating
            // the cleanup.
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            this.DoDispose();
        }

        protected virtual void DoDispose()
        {
            // Cancels pending publications, whose awaiting callers then get the cancellation
            // mapping in QueueAndSafelyExecutePresencePublicationOperation.
            this.AsyncOperationBuffer.CancelAll(true);
            this.LocalEndpointResolver.EndpointEstablished -= this.OnLocalEndpointEstablished;
            // If the endpoint was never established, this handler was never added and there is
            // nothing to remove.
            this.localPresenceCategoryObserver.LocalPresenceCategoriesReceived -= this.OnLocalPresenceCategoriesReceived;
        }

        /// <summary>
        /// The checks run in order: disposal, then endpoint readiness, then policy. For example,
        /// SetUserNote under AgentPresencePublicationPolicy passes the first two checks and then
        /// throws NotSupportedException.
        /// </summary>
        protected void AssertValidPresenceOperation(PresenceOperationType presenceOperationType, string operationDescription)
        {
            AssertionHelper.NotNull(operationDescription, nameof(operationDescription));

            this.disposalFlag.AssertNotDisposed("Cannot " + operationDescription + " as the local presence manager has been disposed.");

            // Requires both an owner presence on the resolved endpoint and the established flag,
            // because queued operations use that owner presence directly.
            if (this.LocalEndpointResolver.Dependency?.LocalOwnerPresence == null || !this.LocalEndpointResolver.EndpointIsEstablished)
            {
                throw new InvalidOperationException("Cannot perform operation to " + operationDescription + " as the local endpoint has not yet been established.");
            }

            this.PresencePublicationPolicy.AssertValidPresenceOperation(presenceOperationType);
        }

        /// <summary>
        /// An override must call this base method, or the category subscription is never made and
        /// initial presence is never published.
        /// </summary>
        protected virtual void OnLocalEndpointEstablished(object sender, EventArgs eventArgs)
        {
            this.localPresenceCategoryObserver.LocalPresenceCategoriesReceived += this.OnLocalPresenceCategoriesReceived;
        }

        /// <summary>
        /// The category count and text are logged when the operation runs, so the log describes
        /// what was actually sent.
        /// </summary>
        protected Task<object> QueueAndSafelyExecutePresenceCategoryPublication(IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories, string description)
        {
            AssertionHelper.NotNull(presenceCategories, nameof(presenceCategories));
            AssertionHelper.NotNull(description, nameof(description));
            return this.QueueAndSafelyExecutePresencePublicationOperation(
                AsyncOperationFactory.FromFunction(
                    (IEnumerable<IWrappedPresenceCategoryWithMetadata> cs, string d) =>
                        {
                            Logger.Verbose("Processing queued action to publish '{0}' presence categories for operation to '{1}': '{2}'.", cs.Count(), d, string.Join(", ", cs));
                            return this.LocalEndpointResolver.Dependency.LocalOwnerPresence.PublishPresenceAsync(cs);
                        },
                    presenceCategories,
                    description),
                description);
        }

        /// <summary>
        /// Every presence publication is funneled through here so that callers see a fixed set of
        /// exception types. Any exception not listed propagates unchanged.
        /// </summary>
        protected async Task<T> QueueAndSafelyExecutePresencePublicationOperation<T>(IAsyncOperation<T> asyncOperation, string operationDescription)
        {
            AssertionHelper.NotNull(asyncOperation, nameof(asyncOperation));
            AssertionHelper.NotNull(operationDescription, nameof(operationDescription));

            try
            {
                return await this.AsyncOperationBuffer.EnqueueAsync(asyncOperation);
            }
            catch (TaskCanceledException taskCanceledException)
            {
                // A cancelled publication, for example one cancelled on disposal, is reported as
                // an invalid operation and not as a publication failure.
                throw new InvalidOperationException("Could not " + operationDescription + " as the operation was cancelled. See the inner exception for details.", taskCanceledException);
            }
            catch (WrappedPublishSubscribeException publishSubscribeException)
            {
                // This and the three catches that follow all map to
                // PresencePublishSubscribeException with an Unknown reason, keeping the original
                // exception as the inner exception.
                throw new PresencePublishSubscribeException("Could not " + operationDescription + " as the presence publication failed. See the inner exception for details.", publishSubscribeException, PresencePublishSubscribeFailureReason.Unknown);
            }
            catch (WrappedOperationFailureException operationFailureException)
            {
                throw new PresencePublishSubscribeException("Could not " + operationDescription + " as the presence publication failed. See the inner exception for details.", operationFailureException, PresencePublishSubscribeFailureReason.Unknown);
            }
            catch (WrappedRealTimeException realTimeException)
            {
                throw new PresencePublishSubscribeException("Could not " + operationDescription + " as the presence publication failed. See the inner exception for details.", realTimeException, PresencePublishSubscribeFailureReason.Unknown);
            }
            catch (XmlException xmlException)
            {
                throw new PresencePublishSubscribeException("Could not " + operationDescription + " as the presence publication failed. See the inner exception for details.", xmlException, PresencePublishSubscribeFailureReason.Unknown);
            }
        }

        private void OnLocalPresenceCategoriesReceived(object sender, PresenceCategoriesReceivedEventArgs presenceCategoriesReceivedEventArgs)
        {
            // Only the first notification matters; later ones are ignored for the lifetime of the
            // manager.
            if (this.firstPresenceNotificationReceived)
            {
                Logger.Verbose("Handling receipt of local presence notification by taking no action as a notification has previously been received.");
                return;
            }

            // The flag is set before publishing, so a notification raised during the publish does
            // not trigger a second initial publication.
            this.firstPresenceNotificationReceived = true;

            Logger.Verbose("Handling receipt of first local presence notification by publishing initial presence.");

            this.PublishInitialPresence();
        }
    }
}
