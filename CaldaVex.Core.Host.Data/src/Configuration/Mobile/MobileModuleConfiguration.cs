// ReSharper disable once CheckNamespace

namespace CaldaVex.Core.Host.Data.Configuration.Mobile;

using System;
using CaldaVex.Core.Common.Runtime;

/// <summary>The mobile module configuration.</summary>
/// <seealso cref="IReadOnlyMobileModuleConfiguration" />
/// <seealso cref="IDatabaseConnectionConfiguration" />
public class MobileModuleConfiguration : IReadOnlyMobileModuleConfiguration, IDatabaseConnectionConfiguration
{
	/// <summary>
	/// When SupportedPlatforms includes Apple and IsApnsDisabled is false,
	/// MobileConfigurationPolicy reports the APNS settings below as required.
	/// </summary>
	public bool ApnsCertificateRevocationCheckDisabled { get; set; }

	public string? ApnsCertificateThumbprint { get; set; }

	public string? ApnsHostname { get; set; }

	public int ApnsPort { get; set; }

	public bool IsApnsDisabled { get; set; }

	/// <summary>
	/// Takes effect only together with the Apple platform flag; see IsLongPollingEnabled in the
	/// resolver.
	/// </summary>
	public bool LongPollingEnabled { get; set; }

	public bool CopyPasteDisabled { get; set; }

	public string? ExternalFileDownloadServiceProxyBaseUrl { get; set; }

	public string? SessionServiceProxyBaseUrl { get; set; }

	public string? FcmPushServiceUrl { get; set; }

	/// <summary>
	/// GetPublicHostname returns this value when it is non-empty and otherwise uses the local host
	/// name. The validator rejects null, empty or whitespace-only values.
	/// </summary>
	public string? Hostname { get; set; }

	/// <summary>
	/// The session service uses these identification service port, security and thumbprint values
	/// whenever SessionServiceOverrideConfiguration is false.
	/// </summary>
	public string? IdentificationServiceCertificateThumbprint { get; set; }

	public int IdentificationServicePort { get; set; }

	public bool IdentificationServiceSecurityDisabled { get; set; }

	public bool NotificationConversationInformationDisabled { get; set; }

	public bool NotificationMessagePreviewDisabled { get; set; }

	/// <summary>
	/// PoolConnectionStringMustBeValidValidationRule treats this string as applicable only while
	/// PoolingEnabled is true.
	/// </summary>
	public string? DatabaseConnectionString { get; set; }

	public bool PoolingEnabled { get; set; }

	/// <summary>
	/// When this is true, SessionExpirationTimeoutInterval must be at least one day. When it is
	/// false, the validator ignores the interval.
	/// </summary>
	public bool SessionExpirationEnabled { get; set; }

	public TimeSpan SessionExpirationTimeoutInterval { get; set; }

	public string? SessionServiceCertificateThumbprint { get; set; }

	/// <summary>
	/// When true, the session service takes its port, security flag and thumbprint from the
	/// Session* properties. When false, it takes them from the identification service properties.
	/// </summary>
	public bool SessionServiceOverrideConfiguration { get; set; }

	public int SessionServicePort { get; set; }

	public bool SessionServiceSecurityDisabled { get; set; }

	public string? SocketServerCertificateThumbprint { get; set; }

	/// <summary>
	/// The socket server port must differ from the identification port and from the effective
	/// session port.
	/// </summary>
	public int SocketServerPort { get; set; }

	public bool SocketServerSecurityDisabled { get; set; }

	public string? AuthenticationTokenSigningCertificateThumbprint { get; set; }

	/// <summary>
	/// This is a flags value tested with HasFlag, so it can carry several platforms at once.
	/// </summary>
	public MobilePlatforms SupportedPlatforms { get; set; }
}

/// <summary>
/// Effective mobile module configuration resolver. The purpose is to determine the effective configuration resolving
/// overrides etc.
/// </summary>
/// <seealso cref="IEffectiveMobileModuleConfigurationResolver" />
public sealed class EffectiveMobileModuleConfigurationResolver : IEffectiveMobileModuleConfigurationResolver
{
	/// <summary>
	/// Only null or empty triggers the fallback. A whitespace-only Hostname is returned as it
	/// stands, although the hostname validation rule rejects such a value.
	/// </summary>
	public string GetPublicHostname(IReadOnlyMobileModuleConfiguration mobileModuleConfiguration, string localHostName)
	{
		AssertionHelper.NotNull(mobileModuleConfiguration, nameof(mobileModuleConfiguration));
		AssertionHelper.NotNull(localHostName, nameof(localHostName));

		if (!string.IsNullOrEmpty(mobileModuleConfiguration.Hostname))
		{
			return mobileModuleConfiguration.Hostname;
		}

		return localHostName;
	}

	/// <summary>
	/// This returns the effective session port. For example, with identification port 8443 and
	/// session port 9443, override false gives 8443 and override true gives 9443.
	/// </summary>
	public int GetSessionServicePort(IReadOnlyMobileModuleConfiguration mobileModuleConfiguration)
	{
		AssertionHelper.NotNull(mobileModuleConfiguration, nameof(mobileModuleConfiguration));

		return GetSessionServicePort(
			mobileModuleConfiguration.IdentificationServicePort,
			mobileModuleConfiguration.SessionServicePort,
			mobileModuleConfiguration.SessionServiceOverrideConfiguration);
	}

	public int GetSessionServicePort(int identificationServicePort, int sessionServiceSecurityPort, bool overrideConfigurationForSessionService)
	{
		return GetSessionServiceProperty(identificationServicePort, sessionServiceSecurityPort, overrideConfigurationForSessionService);
	}

	/// <summary>
	/// The effective "security disabled" flag is chosen first and then negated. For example,
	/// identification disabled true, session disabled false and override false selects true, so the
	/// result is false, meaning the service is not secured.
	/// </summary>
	public bool IsSessionServiceSecured(IReadOnlyMobileModuleConfiguration mobileModuleConfiguration)
	{
		AssertionHelper.NotNull(mobileModuleConfiguration, nameof(mobileModuleConfiguration));

		return IsSessionServiceSecured(
			mobileModuleConfiguration.IdentificationServiceSecurityDisabled,
			mobileModuleConfiguration.SessionServiceSecurityDisabled,
			mobileModuleConfiguration.SessionServiceOverrideConfiguration);
	}

	public bool IsSessionServiceSecured(bool identificationServiceSecurityDisabled, bool sessionServiceSecurityDisabled, bool overrideConfigurationForSessionService)
	{
		return !GetSessionServiceProperty(
			identificationServiceSecurityDisabled,
			sessionServiceSecurityDisabled,
			overrideConfigurationForSessionService);
	}

	/// <summary>
	/// This may return null when the selected thumbprint is not set.
	/// </summary>
	public string? GetSessionServiceCertificateThumbprint(IReadOnlyMobileModuleConfiguration mobileModuleConfiguration)
	{
		AssertionHelper.NotNull(mobileModuleConfiguration, nameof(mobileModuleConfiguration));

		return GetSessionServiceCertificate(
			mobileModuleConfiguration.IdentificationServiceCertificateThumbprint,
			mobileModuleConfiguration.SessionServiceCertificateThumbprint,
			mobileModuleConfiguration.SessionServiceOverrideConfiguration);
	}

	/// <summary>
	/// The generic type lets callers resolve thumbprint strings or any other certificate
	/// representation with the same override rule.
	/// </summary>
	public TCertificate GetSessionServiceCertificate<TCertificate>(TCertificate identificationServiceCertificate, TCertificate sessionServiceCertificate, bool overrideConfigurationForSessionService)
	{
		return GetSessionServiceProperty(
			identificationServiceCertificate,
			sessionServiceCertificate,
			overrideConfigurationForSessionService);
	}

	/// <summary>
	/// Both conditions must hold. LongPollingEnabled alone has no effect unless Apple is among the
	/// supported platforms.
	/// </summary>
	public bool IsLongPollingEnabled(IReadOnlyMobileModuleConfiguration mobileModuleConfiguration)
	{
		AssertionHelper.NotNull(mobileModuleConfiguration, nameof(mobileModuleConfiguration));

		return mobileModuleConfiguration.SupportedPlatforms.HasFlag(MobilePlatforms.Apple) &&
			   mobileModuleConfiguration.LongPollingEnabled;
	}

	/// <summary>
	/// Every session service overload routes through this one selector, so the override rule lives
	/// in a single place. Override false picks the identification value, and override true picks
	/// the session value.
	/// </summary>
	private static TProperty GetSessionServiceProperty<TProperty>(TProperty identificationServiceProperty, TProperty sessionServiceProperty, bool overrideConfigurationForSessionService)
	{
		return !overrideConfigurationForSessionService
			       ? identificationServiceProperty
			       : sessionServiceProperty;
	}
}
