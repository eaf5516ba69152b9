/*
 * Defines the option sets for the V27 configuration model, adding web authentication methods
 * beside adaptor, transport and server enums. Members take their zero-based position as their
 * integer value.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model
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

    internal enum LoggingLevel
    {
        Error,
        Info,
        Verbose,
        Warning
    }

    /// <summary>
    /// BlackBerry is 0 and Apple is 1. These numbers hold only while the order stays as listed.
    /// </summary>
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
