/*
 * Defines the option sets for the V193 configuration model. No member has an explicit value, so
 * each integer is the member's zero-based position in its list, and the order of members is part
 * of what stored numbers mean.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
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
    /// The alphabetical order makes Error 0 and Warning 3, so the numbers do not follow severity.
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
    /// Lync2013 is 0 here but 1 in the V192 enum. Casting a V192 integer straight to this type
    /// would turn Lync2013 into SkypeForBusiness2015, so converting by member name keeps the
    /// meaning.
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
