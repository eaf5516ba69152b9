/*
 * Defines the option sets for the V194 configuration model. Each member's integer is its
 * zero-based position, because none is assigned explicitly, so reordering members changes what
 * stored numbers map to.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model
{
    internal enum AdminConfigurableModalitiesIdentifier
    {
        InstantMessaging,
        GroupChat,
        Audio,
        PrivateFileTransfer
    }

    internal enum AuthenticationMechanism
    {
        Password,
        Windows,
        PreAuthenticatedHttpHeader
    }

    internal enum FoundationApiAuthenticationMethod
    {
        Manual,
        Ntlm,
        Windows
    }

    /// <summary>
    /// Error is 0, Info is 1, Verbose is 2 and Warning is 3. The order is alphabetical, so numeric
    /// order does not rank severity.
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
        Apple,
        Android
    }

    internal enum Module
    {
        MobileChat,
        PrivateApi,
        FoundationApi
    }

    internal enum SipAuthenticationProtocol
    {
        Ntlm,
        Kerberos
    }

    /// <summary>
    /// This has the same three members in the same order as the V193 enum, so values match between
    /// the two by integer as well as by name.
    /// </summary>
    internal enum UcmaServerVersion
    {
        Lync2013,
        SkypeForBusiness2015,
        SkypeForBusiness2019
    }

    internal enum UserConfigurableModalitiesIdentifier
    {
        InstantMessaging,
        GroupChat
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

    internal enum WindowsAuthenticationProtocol
    {
        Ntlm,
        Kerberos
    }
}
