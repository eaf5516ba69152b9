/*
 * Defines the option sets for the V310 configuration model. Members take their zero-based position
 * as their integer value, so an integer only means the same member across model namespaces when
 * the lists match.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model
{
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
    /// BlackBerry10 is 0, Apple is 1 and Android is 2. A V31 Apple value of 2, cast straight to
    /// this type, would become Android, so mapping by name keeps the platform.
    /// </summary>
    internal enum MobileChatPlatformIdentifier
    {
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
