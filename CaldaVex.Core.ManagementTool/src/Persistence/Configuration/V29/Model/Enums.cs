/*
 * Defines the option sets for the V29 configuration model, with the server choice given as
 * UcmaServerVersion. Every member's integer is its zero-based position.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29.Model
{
    /// <summary>
    /// Lync sits at position 0, where the V27 enum has GroupChat. The integer 0 keeps its slot, but
    /// a lookup by the name GroupChat finds no member here.
    /// </summary>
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
