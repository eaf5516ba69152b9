namespace CaldaVex.Core.Host
{
    using System.Linq;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
    using CaldaVex.Core.FrontEnd.UserServices.Model;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;
    using CaldaVex.Core.FrontEnd.UserServices.Session;
    using CaldaVex.Core.FrontEnd.Web;

    /// <summary>
    ///     Step 5, the web module's session factory, with the ICE servers the configuration names.
    /// </summary>
    internal sealed partial class Startup
    {
        private IUserServicesSessionFactory CreateWebSessionFactory()
        {
            return WebSessionFactoryProvider.GetSessionFactory(connectorFactory, repositoryTranslator, new InMemoryCounter("Web incoming events"),
                new AsynchronousScheduledTaskQueuePolicy(true, (exception, task) => Logger.Error("Scheduled task '{0}' failed.", exception, task), new EmptyExecutionContext()),
                TimestampProvider.Instance, fileDownloadTokenHandler, userPhotoDownloadTokenHandler, ClientDeviceType.Web, "Web", new ImageThumbnailFormatPolicy(), new SessionClientRequestValidatorFactory(),
                new ConfiguredIceServerConfigurationProvider(configuration.CallRouting.IceServers.Select(s => new IceServerConfiguration(s.ServerAddress, s.UserName, s.Password, true))));
        }
    }
}
