/*
 * Defines the option sets for the V192 configuration model: modalities, authentication methods,
 * logging levels, mobile platforms, modules, server versions and web client choices. No member has
 * an explicit value, so each member's integer is its zero-based position. Inserting or reordering
 * members changes the numbers that any stored or cast value relies on.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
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
    /// Members are in alphabetical order, not by severity: Error is 0, Info is 1, Verbose is 2 and
    /// Warning is 3. A numeric comparison therefore does not rank how severe a level is.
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

    internal enum UcmaServerVersion
    {
        Lync2010,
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
