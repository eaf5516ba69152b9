/*
 * Defines the option sets for the V30 configuration model, including push connection, adaptor,
 * transport and server enums. Each member's integer is its zero-based position, so the list order
 * fixes what stored numbers mean.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30.Model
{
    internal enum AdaptorType
    {
        Ucma,
        MindAlign
    }

    internal enum BlackBerryPushConnectionType
    {
        Bes,
        Bis
    }

    internal enum FoundationApiAuthenticationMethod
    {
        Manual,
        Ntlm,
        Windows
    }

    internal enum LoggingLevel
    {
        Error,
        Info,
        Verbose,
        Warning
    }

    /// <summary>
    /// BlackBerry is 0, BlackBerry10 is 1, Apple is 2 and Android is 3.
    /// </summary>
    internal enum MobileChatPlatformIdentifier
    {
        BlackBerry,
        BlackBerry10,
        Apple,
        Android
    }

    internal enum Module
    {
        MobileChat,
        PrivateApi,
        SharePointApi,
        FoundationApi
    }

    internal enum SipAuthenticationProtocol
    {
        Ntlm,
        Kerberos
    }

    internal enum TransportType
    {
        Tls,
        Tcp
    }

    internal enum UcmaServerVersion
    {
        Ocs2007R2,
        Lync2010,
        Lync2013
    }

    internal enum WebAuthenticationMethod
    {
        Windows,
        Ntlm
    }

    internal enum WebClientTheme
    {
        Classic,
        Lync
    }

    internal enum WebClientView
    {
        Classic,
        Streams,
    }
}
