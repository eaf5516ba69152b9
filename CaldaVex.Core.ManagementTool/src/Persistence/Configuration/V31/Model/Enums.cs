/*
 * Defines the option sets for the V31 configuration model. No member has an explicit value, so
 * each integer is the member's zero-based position, and inserting a member shifts every member
 * after it.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model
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

    /// <summary>
    /// Alphabetical order makes Error 0, Info 1, Verbose 2 and Warning 3, which is not a severity
    /// ranking.
    /// </summary>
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
