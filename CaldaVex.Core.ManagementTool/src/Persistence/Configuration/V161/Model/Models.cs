/*
 * Enumerations for values found in staging config files of this format; members count from 0 in
 * declaration order.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model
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
    /// The default value of this type is MobileChat, its first member.
    /// </summary>
    internal enum Module
    {
        MobileChat,
        PrivateApi,
        SharePointApi,
        FoundationApi
    }

    internal enum MobileChatPlatformIdentifier
    {
        BlackBerry10,
        Apple,
        Android
    }

    /// <summary>
    /// A default-initialized value of this type is Bes, its first member.
    /// </summary>
    internal enum BlackBerryPushConnectionType
    {
        Bes,
        Bis
    }
}
