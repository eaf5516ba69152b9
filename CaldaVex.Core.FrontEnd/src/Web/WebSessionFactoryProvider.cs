/*
 * Single entry point for building the web session factory. It null-checks each reference-type
 * dependency, then passes all twelve arguments straight into a new WebSessionFactory. The method
 * holds no state, so each call returns a separate factory instance.
 */
namespace CaldaVex.Core.FrontEnd.Web
{
    using Collaboration.Connectors;
    using Common.Monitoring;
    using Common.Runtime;
    using Common.Scheduling.Tasks;
    using Common.Utilities;
    using Compatibility.Connectors;
    using UserServices;
    using UserServices.Connection.Validation;
    using UserServices.FileTransfer;
    using UserServices.Model;
    using UserServices.Model.Messages;
    using UserServices.Session;

    public static class WebSessionFactoryProvider
    {
        public static IUserServicesSessionFactory GetSessionFactory(ILegacyConnectorFactory legacyConnectorFactory,
            IRepositoryTranslator repositoryTranslator, ICounter incomingEventCounter,
            IScheduledTaskQueuePolicy scheduledTaskQueuePolicy, ITimestampProvider timestampProvider,
            IFileDownloadTokenHandler fileDownloadTokenHandler, IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler,
            ClientDeviceType clientDeviceType, string applicationName,
            ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatStrategy,
            ISessionClientRequestValidatorFactory sessionClientRequestValidatorFactory, 
            IIceServerConfigurationProvider iceServerConfigurationProvider)
        {
            // Each dependency is asserted one by one, so a missing argument is reported by its own
            // name before anything is built.
            AssertionHelper.NotNull(legacyConnectorFactory, "legacyConnectorFactory");
            AssertionHelper.NotNull(repositoryTranslator, "repositoryTranslator");
            AssertionHelper.NotNull(incomingEventCounter, "incomingEventCounter");
            AssertionHelper.NotNull(scheduledTaskQueuePolicy, "scheduledTaskQueuePolicy");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(fileDownloadTokenHandler, "fileDownloadTokenHandler");
            AssertionHelper.NotNull(userPhotoDownloadTokenHandler, "userPhotoDownloadTokenHandler");
            // applicationName is checked only for null here, so an empty name passes.
            // clientDeviceType is a value passed on without a check.
            AssertionHelper.NotNull(applicationName, "applicationName");
            AssertionHelper.NotNull(supportedThumbnailImageFormatStrategy, "supportedThumbnailImageFormatStrategy");
            AssertionHelper.NotNull(sessionClientRequestValidatorFactory, "sessionClientRequestValidatorFactory");
            AssertionHelper.NotNull(iceServerConfigurationProvider, "iceServerConfigurationProvider");

            // Arguments are passed positionally in the same order as this method's parameters.
            // Reordering either signature risks swapping two same-typed arguments without a
            // compile error.
            return new WebSessionFactory(legacyConnectorFactory, repositoryTranslator, incomingEventCounter,
                scheduledTaskQueuePolicy, timestampProvider, fileDownloadTokenHandler, userPhotoDownloadTokenHandler,
                clientDeviceType, applicationName, supportedThumbnailImageFormatStrategy,
                sessionClientRequestValidatorFactory, iceServerConfigurationProvider);
        }
    }
}
