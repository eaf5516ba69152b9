/*
 * Serves Active Directory group searches and searcher reconfiguration. Each request becomes an
 * operation from the factory, which is queued on the shared operation buffer through the
 * scheduler. Search and update operations both receive the same state provider that holds the
 * current searcher, so an update and later searches work against one shared searcher.
 * Configuration updates run in the background and report failures to the user rather than to the
 * caller. Disposal cancels buffered work, then disposes and clears the shared searcher, and after
 * that both public methods are rejected by the disposal flag.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling;
    using CaldaVex.Core.Host.Data.Configuration.Ucma;
    using CaldaVex.Core.ManagementTool.Properties;

    internal sealed class ActiveDirectoryGroupSearchManager : IActiveDirectoryGroupSearchManager
    {
        private readonly IActiveDirectoryGroupSearchManagerAsyncOperationFactory activeDirectoryGroupSearchManagerAsyncOperationFactory;
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
        private readonly ActiveDirectoryGroupSearchManagerStateProvider groupSearchManagerStateProvider;
        private readonly ISchedulerService schedulerService;
        private readonly IMessageDisplayService messageDisplayService;

        /// <summary>
        /// Set once by Dispose. It guards both public methods and makes Dispose do its cleanup only
        /// on the first call.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Active Directory Group Search Manager");

        public ActiveDirectoryGroupSearchManager(ActiveDirectoryGroupSearchManagerStateProvider groupSearchManagerStateProvider, IActiveDirectoryGroupSearchManagerAsyncOperationFactory activeDirectoryGroupSearchManagerAsyncOperationFactory, ISimpleAsyncOperationBuffer asyncOperationBuffer, ISchedulerService schedulerService, IMessageDisplayService messageDisplayService)
        {
            AssertionHelper.NotNull(groupSearchManagerStateProvider, "groupSearchManagerStateProvider");
            AssertionHelper.NotNull(activeDirectoryGroupSearchManagerAsyncOperationFactory, "activeDirectoryGroupSearchManagerAsyncOperationFactory");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
            AssertionHelper.NotNull(schedulerService, "schedulerService");
            AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");

            this.groupSearchManagerStateProvider = groupSearchManagerStateProvider;
            this.asyncOperationBuffer = asyncOperationBuffer;
            this.activeDirectoryGroupSearchManagerAsyncOperationFactory = activeDirectoryGroupSearchManagerAsyncOperationFactory;
            this.schedulerService = schedulerService;
            this.messageDisplayService = messageDisplayService;
        }

        public Task<IEnumerable<string>> SearchGroupsAsync(string searchTerm, CancellationToken cancellationToken)
        {
            this.disposalFlag.AssertNotDisposed("Cannot search for Active Directory groups as this instance has been disposed.");

            IAsyncOperation<IEnumerable<string>> searchGroupsAsyncOperation = this.activeDirectoryGroupSearchManagerAsyncOperationFactory.CreateSearchActiveDirectoryGroupsAsyncOperation(searchTerm, this.groupSearchManagerStateProvider, cancellationToken);

            // The scheduler runs the enqueue with the operation as its state argument and yields a
            // task whose result is the buffer's task. Unwrap makes the returned task finish with
            // the search results, not as soon as the enqueue has been scheduled.
            return this.schedulerService.ScheduleAsync(asyncOperation => this.asyncOperationBuffer.EnqueueAsync((IAsyncOperation<IEnumerable<string>>)asyncOperation), searchGroupsAsyncOperation)
                .Unwrap();
        }

        public void SetActiveDirectoryConfiguration(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");

            this.disposalFlag.AssertNotDisposed("Cannot set the Active Directory configuration as this instance has been disposed.");

            // Returns without waiting, because the update runs in an async void method. Callers
            // learn of failures only through the error prompt that method shows.
            this.SafeSetActiveDirectoryConfiguration(configuration);
        }

        public void Dispose()
        {
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            // Buffered operations are cancelled before the searcher they share through the state
            // provider is disposed.
            this.asyncOperationBuffer.CancelAll(true);

            this.groupSearchManagerStateProvider.ActiveDirectorySearcher?.Dispose();

            // Cleared so the state provider no longer hands out the disposed searcher.
            this.groupSearchManagerStateProvider.ActiveDirectorySearcher = null;
        }

        private async void SafeSetActiveDirectoryConfiguration(IReadOnlyUcmaAdaptorConfiguration configuration)
        {
            AssertionHelper.NotNull(configuration, "configuration");

            try
            {
                IAsyncOperation<object> updateActiveDirectorySearcherAsyncOperation = this.activeDirectoryGroupSearchManagerAsyncOperationFactory.CreateUpdateActiveDirectorySearcherAsyncOperation(configuration, this.groupSearchManagerStateProvider);

                await this.schedulerService.ScheduleAsync(operation => this.asyncOperationBuffer.EnqueueAsync((IAsyncOperation<object>)operation), updateActiveDirectorySearcherAsyncOperation)
                    .Unwrap();
            }
            catch (OperationCanceledException)
            {
                // Cancellation, such as from Dispose cancelling the buffer, is logged and ignored
                // rather than shown as an error.
                Logger.Verbose("Ignoring cancellation of operation to update Active Directory group searcher configuration.");
            }
            catch (Exception exception)
            {
                // Critical exceptions are rethrown out of the async void method instead of being
                // turned into a prompt. Any other exception is logged and shown to the user with
                // its text in the message.
                if (exception.IsCriticalException())
                {
                    throw;
                }

                Logger.Error("Failed to set the Active Directory configuration. See the exception for details.", exception);

                this.messageDisplayService.ShowError(TextResources.ActiveDirectoryGroupSearchConfigurationErrorPromptTitle, string.Format(TextResources.ActiveDirectoryGroupSearchConfigurationErrorPromptTextTemplate, exception));
            }
        }
    }
}
