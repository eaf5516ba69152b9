/*
 * Enumerations for values found in staging config files of this format; members count from 0 in
 * declaration order.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model
{
    internal enum WebClientView
    {
        Classic,
        Streams
    }

    internal enum WebClientTheme
    {
        Classic,
        Lync,
    }

    internal enum WebAuthenticationMethod
    {
        Windows,
        Ntlm
    }

    internal enum UcmaServerVersion
    {
        Ocs2007R2,
        Lync2010,
        Lync2013,
        SkypeForBusiness2015
    }

    /// <summary>
    /// Same order as the management model's LoggingLevel, so a numeric cast maps each level to the
    /// same name.
    /// </summary>
    internal enum LoggingLevel
    {
        Error,
        Info,
        Verbose,
        Warning
    }

    internal enum FoundationApiAuthenticationMethod
    {
        Manual,
        Ntlm,
        Windows
    }

    internal enum SipAuthenticationProtocol
    {
        Ntlm,
        Kerberos
    }

    /// <summary>
    /// Three members, so MobileChat is 0 and FoundationApi is 2.
    /// </summary>
    internal enum Module
    {
        MobileChat,
        PrivateApi,
        FoundationApi
    }

    internal enum MobileChatPlatformIdentifier
    {
        Apple,
        Android
    }
}
