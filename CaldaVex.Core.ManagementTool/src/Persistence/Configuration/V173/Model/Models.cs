/*
 * Enumerations for values found in staging config files of this format; members count from 0 in
 * declaration order.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model
{
	internal enum WebClientView
	{
		Classic,
		Streams
	}

	internal enum WebClientTheme
	{
		Classic,
		Lync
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

	internal enum Module
	{
		MobileChat,
		PrivateApi,
		FoundationApi
	}

	internal enum WindowsAuthenticationProtocol
	{
		Ntlm,
		Kerberos
	}

	/// <summary>
	/// Password is member 0 and is therefore the default value of this type.
	/// </summary>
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
}
