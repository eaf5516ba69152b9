/*
 * Enumerations for values found in staging config files of this format; members count from 0 in
 * declaration order.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model
{
	internal enum WebAuthenticationMethod
	{
		Windows,
		Ntlm
	}

	internal enum UcmaServerVersion
	{
		Lync2010,
		Lync2013,
		SkypeForBusiness2015,
		SkypeForBusiness2019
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

	internal enum Module
	{
		MobileChat,
		PrivateApi,
		FoundationApi
	}

	internal enum AuthenticationMechanism
	{
		Password,
		Windows,
		PreAuthenticatedHttpHeader
	}

	internal enum MobileChatPlatformIdentifier
	{
		Apple,
		Android
	}

	/// <summary>
	/// These members are the first two of the admin-configurable list, with the same names and
	/// numbers, so a numeric cast between the two enums keeps the name.
	/// </summary>
	internal enum UserConfigurableModalitiesIdentifier
	{
		InstantMessaging,
		GroupChat
	}

	internal enum AdminConfigurableModalitiesIdentifier
	{
		InstantMessaging,
		GroupChat,
		Audio,
		PrivateFileTransfer
	}
}
