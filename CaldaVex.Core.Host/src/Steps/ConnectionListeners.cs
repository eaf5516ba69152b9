namespace CaldaVex.Core.Host
{
    using CaldaVex.Core.Common.Configuration;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Session;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Transport;

    /// <summary>
    ///     Step 5, the lobby's connection listener: the transport's WebSocket listener of each client module; the web
    ///     module's listener hands the requests that are no WebSocket upgrade to the module's file transfer service.
    /// </summary>
    internal sealed partial class Startup
    {
        private IPersistentConnectionListener CreateConnectionListener(ModuleIdentifier module, IUserServicesSessionsManager sessionsManager)
        {
            var listenerFactory = new WebSocketConnectionListenerFactory(new CertificateUtilities(), TimestampProvider.Instance);
            if (module == ModuleIdentifier.MobileChat)
            {
                return listenerFactory.CreateMobileListener(configuration.Mobile);
            }

            var fileTransferService = CreateFileTransferService(sessionsManager);
            return listenerFactory.CreateWebListener(configuration.Web,
                (requestLine, headers, stream) => fileTransferService.AnswerAsync(configuration.Web.WebServiceBasePath ?? string.Empty, requestLine, headers, stream));
        }
    }
}
