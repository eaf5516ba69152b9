using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.WebService;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Allows configuration of the underlying SFB endpoints used by a connector instance.
    /// </summary>
    public interface IEndpointConnectionSettings
    {
        /// <summary>
        /// The application name as used for establishing the UCMA application platform in the SFB SDK.
        /// See <seealso cref=" Microsoft.Rtc.Collaboration.CollaborationPlatform.Platform.ApplicationName"/> from the SFB SDK.
        /// </summary>
        string ApplicationName { get; set; }

        /// <summary>
        /// A file transfer repository implementation for storing incoming file streams.
        /// </summary>
        IFileTransferRepository FileTransferRepository { get; set; }

        /// <summary>
        /// A local preferences repository implementation to use.
        /// </summary>
        ILocalPreferencesRepository LocalPreferencesRepository { get; set; }

        /// <summary>
        /// A URL provider for the services of Exchange Online.
        /// </summary>
        IExchangeServicesUrlProvider ExchangeServicesUrlProvider { get; set; }

        /// <summary>
        /// An Exchange web services authentication strategy for the Exchange application type.
        /// </summary>
        IExchangeWebServicesAuthenticationStrategy ExchangeWebServicesAuthenticationStrategy { get; set; }

        /// <summary>
        /// When <b>true</b>, enables the connector to use Exchange Online features. An Office 365 administrator must have configured the following permissions to support the use of specific capabilities of this connector:
        /// <list type="number">
        /// <item>Contacts API permissions to retrieve personal contacts.</item>
        /// </list>
        /// </summary>
        bool IsExchangeOnlineEnabled { get; set; }

        /// <summary>
        /// A searcher instance to connect to Active Directory. Used for searching for a user's SIP address given their email,
        /// as well as the authentication strategy to use to connect to the directory.
        /// </summary>
        IActiveDirectorySearcher ActiveDirectorySearcher { get; }
    }

    /// <summary>
    /// Settings for configuring endpoint connections that support <see cref="IGroupChatConnector"/>.
    /// </summary>
    public interface IGroupChatEnabledEndpointConnectionSettings : IEndpointConnectionSettings
    {
        /// <summary>
        /// Group chat specific settings.
        /// </summary>
        IGroupChatServerAddressSettings GroupChatServerAddressSettings { get; }
    }

    /// <summary>
    /// Allows configuration of credentials for remote Skype4B server connections used by a connector instance.
    /// </summary>
    public interface IEndpointCredentialsSettings
    {
        /// <summary>
        /// The SIP address of the user connecting to Skype for Business.
        /// </summary>
        System.Uri SipAddress { get; }
    }

    /// <summary>
    /// Specifies the authentication mode for the connector.
    /// </summary>
    public enum AuthenticationMode
    {
        /// <summary>
        /// Authentication via a local Skype for Business Server.
        /// </summary>
        Local,

        /// <summary>
        /// Authentication via an office365.com instance.
        /// </summary>
        Remote
    }
}
