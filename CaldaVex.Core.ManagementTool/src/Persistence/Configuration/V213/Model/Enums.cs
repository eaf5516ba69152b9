/*
 * Defines the option sets for the V213 configuration model, including adaptor and transport types.
 * Every member takes its zero-based position as its integer value, so the order of each list is
 * part of what a stored number means.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213.Model
{
    internal enum AdaptorType
    {
        Lync,
        MindAlign
    }

    internal enum FoundationApiAuthenticationMethod
    {
        Manual,
        Ntlm,
        Windows
    }

    /// <summary>
    /// The members are alphabetical, so Error is 0 and Warning is 3, and a numeric comparison does
    /// not order them by severity.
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
