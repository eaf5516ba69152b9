namespace CaldaVex.Core.Host
{
    using CaldaVex.Core.Common.Configuration;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Transport;

    /// <summary>
    ///     Step 5, the lobby's connection listener: the transport's WebSocket listener of each client module.
    /// </summary>
    internal sealed partial class Startup
    {
        private IPersistentConnectionListener CreateConnectionListener(ModuleIdentifier module)
        {
            var listenerFactory = new WebSocketConnectionListenerFactory(new CertificateUtilities(), TimestampProvider.Instance);
            return module == ModuleIdentifier.MobileChat
                ? listenerFactory.CreateMobileListener(configuration.Mobile)
                : listenerFactory.CreateWebListener(configuration.Web);
        }
    }
}
