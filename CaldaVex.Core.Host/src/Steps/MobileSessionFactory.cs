namespace CaldaVex.Core.Host
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Mobile;
    using CaldaVex.Core.FrontEnd.Mobile.Session;
    using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
    using CaldaVex.Core.FrontEnd.UserServices.Session;

    /// <summary>
    ///     Step 5, the mobile module's session factory.
    /// </summary>
    internal sealed partial class Startup
    {
        private IUserServicesSessionFactory CreateMobileSessionFactory()
        {
            return MobileSessionFactoryProvider.GetSessionFactory(connectorFactory, repositoryTranslator, new InMemoryCounter("Mobile incoming events"),
                new AsynchronousScheduledTaskQueuePolicy(true, (exception, task) => Logger.Error("Scheduled task '{0}' failed.", exception, task), new EmptyExecutionContext()),
                TimestampProvider.Instance, fileDownloadTokenHandler, userPhotoDownloadTokenHandler, ClientDeviceType.Mobile, "Mobile", PushMessageMetadataGenerationMode.ChatName,
                new ImageThumbnailFormatPolicy(), new SessionClientRequestValidatorFactory());
        }
    }
}
