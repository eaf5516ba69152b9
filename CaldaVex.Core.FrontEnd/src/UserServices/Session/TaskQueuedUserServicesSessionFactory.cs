using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
using System;
using System.Threading;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    /// <see cref="AbstractUserServicesSessionFactory"/> which creates sessions which are hooked up to a task queue to
    /// queue actions to perform.
    /// </summary>
    internal abstract class TaskQueuedUserServicesSessionFactory : AbstractUserServicesSessionFactory
    {
        /// <summary>
        /// Scheduled task queue policy to use to configure the task queue for any new subsessions.
        /// </summary>
        private readonly IScheduledTaskQueuePolicy scheduledTaskQueuePolicy;


        /// <summary>
        /// Creates a new TaskQueuedUserServicesSessionFactory instance with the specified parameters.
        /// </summary>
        /// <param name="legacyConnectorFactory">Provider for logged-in connectors used to connect to legacy servers.
        /// </param>
        /// <param name="repositoryTranslator">Repository translator used to translate from legacy argus IDs to current
        /// ORM hash IDs.</param>
        /// <param name="incomingEventCounter">Counter tor track the rate mind beats are being received from the
        /// device.</param>
        /// <param name="scheduledTaskQueuePolicy">Scheduled task queue policy used to configure the task queue associated
        /// with created sub-sessions.</param>
        /// <param name="timestampProvider">Timestamp provider to be used to get date and times.</param>
        /// <param name="fileDownloadTokenHandler">File download token handler to be used to manage file downloads.
        /// </param>
        /// <param name="userPhotoDownloadTokenHandler">User photo download token handler to be used to manage user
        /// photo downloads.</param>
        /// <param name="clientDeviceType">Type of client device the concierge is connecting to.</param>
        /// <param name="applicationName">Name of the application which this concierge will apply to.</param>
        /// <param name="supportedThumbnailImageFormatStrategy">Strategy to use to load the supported image
        /// formats.</param>
        /// <param name="sessionClientRequestValidatorFactory">Factory for creating validators which are used to
        /// validate session client requests.</param>
        /// <param name="iceServerConfigurationProvider">Provider for ICE server configurations.</param>
        protected TaskQueuedUserServicesSessionFactory(ILegacyConnectorFactory legacyConnectorFactory,
            IRepositoryTranslator repositoryTranslator, ICounter incomingEventCounter,
            IScheduledTaskQueuePolicy scheduledTaskQueuePolicy, ITimestampProvider timestampProvider,
            IFileDownloadTokenHandler fileDownloadTokenHandler, IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler,
            ClientDeviceType clientDeviceType, String applicationName,
            ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatStrategy,
            ISessionClientRequestValidatorFactory sessionClientRequestValidatorFactory, IIceServerConfigurationProvider iceServerConfigurationProvider) :
            base (legacyConnectorFactory, repositoryTranslator, incomingEventCounter, timestampProvider,
            fileDownloadTokenHandler, userPhotoDownloadTokenHandler, clientDeviceType, applicationName,
            ServiceLocator.Instance.GetObjectOfType<ISchedulerService>(), supportedThumbnailImageFormatStrategy,
            sessionClientRequestValidatorFactory, iceServerConfigurationProvider)
        {
            // Sanity check the given parameters:
            AssertionHelper.NotNull(scheduledTaskQueuePolicy, "scheduledTaskQueuePolicy");

            // The policy is shared by every session this factory creates, while each session gets
            // its own queue built from it.
            this.scheduledTaskQueuePolicy = scheduledTaskQueuePolicy;
        }


        /// <summary>
        /// <see cref="AbstractUserServicesSessionFactory.CreateSessionSynchronizationContext"/>
        /// </summary>
        protected override SynchronizationContext CreateSessionSynchronizationContext()
        {
            // Create the task queue:
            IScheduledTaskQueue scheduledTaskQueue = new ScheduledTaskQueue(scheduledTaskQueuePolicy);
            
            // Build the synchronization context from the task queue:
            return new ScheduledTaskQueueSynchronizationContext(scheduledTaskQueue);
        }
    }
}
