/*
 * Defines the option sets for the V36 configuration model, with adaptor, push connection,
 * transport, platform, module and server enums. Members count from zero in declared order, so
 * their order is part of any stored value.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model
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

    /// <summary>
    /// The four members run from 0 to 3, with SkypeForBusiness2015 last at 3.
    /// </summary>
    internal enum UcmaServerVersion
    {
        Ocs2007R2,
        Lync2010,
        Lync2013,
        SkypeForBusiness2015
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
