namespace CaldaVex.Core.Host
{
    using System;
    using System.ServiceModel;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
    using CaldaVex.Core.FrontEnd.UserServices.Session;
    using CaldaVex.Core.Host.Data.Configuration.Mobile;
    using CaldaVex.Core.Host.Modules.Mobile.Services;

    /// <summary>
    ///     Step 5: the file transfer service of a client module, which serves the file, thumbnail and photo links its
    ///     sessions hand out and takes uploads; the mobile module opens it on the session service's port.
    /// </summary>
    internal sealed partial class Startup
    {
        private FileTransferWebService CreateFileTransferService(IUserServicesSessionsManager sessionsManager)
        {
            return new FileTransferWebService(sessionsManager, fileDownloadTokenHandler, userPhotoDownloadTokenHandler, new ImageThumbnailFormatPolicy());
        }

        /// <summary>
        ///     Gets the URL of the effective mobile session service, where the file transfer service listens and the
        ///     mobile sessions' links point.
        /// </summary>
        internal static string GetMobileSessionServiceUrl(IReadOnlyMobileModuleConfiguration mobile)
        {
            var resolver = new EffectiveMobileModuleConfigurationResolver();
            return string.Format("http{0}://{1}:{2}/", resolver.IsSessionServiceSecured(mobile) ? "s" : string.Empty,
                resolver.GetPublicHostname(mobile, Environment.MachineName), resolver.GetSessionServicePort(mobile));
        }

        /// <summary>
        ///     Opens the mobile file transfer service at the root of the effective session service port (the
        ///     identification service's unless mobile.sessionservice.overrideconfiguration), over TLS with the effective
        ///     session service certificate when the session service is secured.
        /// </summary>
        internal static ServiceHost OpenFileTransferService(IReadOnlyMobileModuleConfiguration mobile, FileTransferWebService service)
        {
            var resolver = new EffectiveMobileModuleConfigurationResolver();
            var secured = resolver.IsSessionServiceSecured(mobile);
            var address = new Uri(GetMobileSessionServiceUrl(mobile));

            var host = OpenWebServiceHost(service, typeof(FileTransferWebService), address, new WebHttpBinding(secured ? WebHttpSecurityMode.Transport : WebHttpSecurityMode.None)
            {
                Name = "mobileFileTransferServiceBindingConfig",
                TransferMode = TransferMode.Streamed,
                MaxReceivedMessageSize = long.MaxValue
            }, secured ? resolver.GetSessionServiceCertificateThumbprint(mobile) : null);
            Logger.Info("Opened the mobile file transfer service at '{0}'.", address);
            return host;
        }
    }
}
