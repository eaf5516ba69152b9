/*
 * Enumerations for values found in older config files; each member's number is its position from
 * 0, so reordering changes the result of any cast.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model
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

    internal enum OcsServerVersion
    {
        R2,
        R2Qfe1
    }

    /// <summary>
    /// Same members in the same order as the management model's LoggingLevel, so a numeric cast
    /// maps each level to the same name.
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

    internal enum TransportType
    {
        Tls,
        Tcp
    }

    internal enum MobileChatPlatformIdentifier
    {
        BlackBerry,
        Apple
    }

    internal enum AdaptorType
    {
        GroupChat,
        MindAlign,
        LoopBack
    }
}
