/*
 * Defines the option sets for the V214 configuration model, which adds a push connection type
 * beside adaptor, transport, logging, platform, module and server enums. Each member's integer is
 * its position, counted from zero.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model
{
    internal enum AdaptorType
    {
        Lync,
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
    /// BlackBerry is 0, BlackBerry10 is 1 and Apple is 2. An integer outside 0 to 2 still casts to
    /// this type without error, but it matches no named member.
    /// </summary>
    internal enum MobileChatPlatformIdentifier
    {
        BlackBerry,
        BlackBerry10,
        Apple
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
