/*
 * Defines the option sets for the V215 configuration model. Members have no explicit values, so
 * each integer comes from the member's zero-based position in its list.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    /// <summary>
    /// Ucma holds position 0, where the V214 enum has Lync. The integer 0 still casts to Ucma, but
    /// Enum.Parse with the name Lync throws here.
    /// </summary>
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
