using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Session;

namespace CaldaVex.Core.FrontEnd.Mobile.Session {
  /// <summary>
  /// Provides thread-safe access to the <see cref="IUserServicesSessionFactory"/>.
  /// </summary>
  public static class MobileSessionFactoryProvider {
    /// <summary>
    /// Gets the instance of <see cref="MobileSessionFactory"/>.
    /// </summary>
    /// <param name="legacyConnectorFactory">The object responsible for creating legacy connectors.</param>
    /// <param name="repositoryTranslator">The object responsible for translating repository item IDs.</param>
    /// <param name="incomingEventCounter">The counter used to indicate incoming events.</param>
    /// <param name="scheduledTaskQueuePolicy">the object responsible for producing pooled queues for scheduled tasks.</param>
    /// <param name="timestampProvider">the object responsible for providing timestamps.</param>
    /// <param name="fileDownloadTokenHandler">the object responsible for handling file download tokens.</param>
    /// <param name="userPhotoDownloadTokenHandler">the object responsible for handling user photo download tokens.</param>
    /// <param name="clientDeviceType">the device type of this web application client.</param>
    /// <param name="applicationName">the name of the web application using this session.</param>
    /// <param name="pushMessageMetadataGenerationMode"><see cref="PushMessageMetadataGenerationMode"/>.</param>
    /// <param name="supportedThumbnailImageFormatStrategy"><see cref="ISupportedThumbnailImageFormatPolicy"/>.</param>
    /// <param name="sessionClientRequestValidatorFactory"><see cref="ISessionClientRequestValidatorFactory"/>.</param>
    /// <returns><see cref="MobileSessionFactory"/>.</returns>
    public static IUserServicesSessionFactory GetSessionFactory(ILegacyConnectorFactory legacyConnectorFactory,
                                                                IRepositoryTranslator repositoryTranslator,
                                                                ICounter incomingEventCounter,
                                                                IScheduledTaskQueuePolicy scheduledTaskQueuePolicy,
                                                                ITimestampProvider timestampProvider,
                                                                IFileDownloadTokenHandler fileDownloadTokenHandler,
                                                                IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler,
                                                                ClientDeviceType clientDeviceType,
                                                                string applicationName,
                                                                PushMessageMetadataGenerationMode pushMessageMetadataGenerationMode,
                                                                ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatStrategy,
                                                                ISessionClientRequestValidatorFactory sessionClientRequestValidatorFactory) {
      // Every reference argument is checked up front, so a missing dependency fails here and not
      // later inside a session. ClientDeviceType and PushMessageMetadataGenerationMode are value
      // types and need no null check.
      AssertionHelper.NotNull(legacyConnectorFactory, "legacyConnectorFactory");
      AssertionHelper.NotNull(repositoryTranslator, "repositoryTranslator");
      AssertionHelper.NotNull(incomingEventCounter, "incomingEventCounter");
      AssertionHelper.NotNull(scheduledTaskQueuePolicy, "scheduledTaskQueuePolicy");
      AssertionHelper.NotNull(timestampProvider, "timestampProvider");
      AssertionHelper.NotNull(fileDownloadTokenHandler, "fileDownloadTokenHandler");
      AssertionHelper.NotNull(userPhotoDownloadTokenHandler, "userPhotoDownloadTokenHandler");
      AssertionHelper.NotNull(applicationName, "applicationName");
      AssertionHelper.NotNull(supportedThumbnailImageFormatStrategy, "supportedThumbnailImageFormatStrategy");
      AssertionHelper.NotNull(sessionClientRequestValidatorFactory, "sessionClientRequestValidatorFactory");

      // A new factory is built on every call, so callers that need one shared instance must keep
      // it themselves. The ICE server provider is always the disabled instance, so mobile sessions
      // built here get no ICE server configuration, and callers have no way to pass another. The
      // generation mode goes last and the thumbnail policy and validator factory come before the
      // ICE provider, so the order differs from this method's own parameter list. Keep it in step
      // with the MobileSessionFactory constructor when either side changes.
      return new MobileSessionFactory(legacyConnectorFactory,
                                repositoryTranslator,
                                incomingEventCounter,
                                scheduledTaskQueuePolicy,
                                timestampProvider,
                                fileDownloadTokenHandler, userPhotoDownloadTokenHandler,
                                clientDeviceType,
                                applicationName,
                                supportedThumbnailImageFormatStrategy,
                                 sessionClientRequestValidatorFactory,
                                DisabledIceServerConfigurationProvider.Instance,
                                 pushMessageMetadataGenerationMode);
    }
  }
}
