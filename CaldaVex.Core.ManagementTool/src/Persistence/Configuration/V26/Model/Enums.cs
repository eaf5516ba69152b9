/*
 * Defines the option sets for the V26 configuration model, with the server choice given as
 * OcsServerVersion. Each member's integer is its zero-based position in the list.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model
{
    internal enum AdaptorType
    {
        GroupChat,
        MindAlign
    }

    internal enum FoundationApiAuthenticationMethod
    {
        Manual,
        Ntlm,
        Windows
    }

    /// <summary>
    /// The alphabetical order gives Error 0 and Warning 3, so these numbers do not rank severity.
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
        Apple
    }

    internal enum Module
    {
        MobileChat,
        PrivateApi,
        SharePointApi,
        FoundationApi
    }

    internal enum OcsServerVersion
    {
        R2,
        R2Qfe1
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
