// ReSharper disable once CheckNamespace

namespace CaldaVex.Core.Host.Data.Configuration.Mobile;

using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

/// <summary>Validator for the mobile module configuration.</summary>
public sealed class MobileModuleConfigurationValidator : DataValidator<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	/// <summary>
	/// GetValidationRules is an iterator, so the resolver and the rule instances are created only
	/// when the base class enumerates the sequence, and each enumeration creates them anew.
	/// </summary>
	public MobileModuleConfigurationValidator() : base(GetValidationRules())
	{
	}
	private static IEnumerable<IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>> GetValidationRules()
	{
		// A single resolver instance is shared by both port rules, so they compute the effective
		// session port the same way.
		EffectiveMobileModuleConfigurationResolver effectiveMobileModuleConfigurationResolver = new();

		// The rules are yielded in this order. Each rule returns its own errors independently of
		// the others.
		yield return new FcmPushServiceUrlMustBeValidValidationRule();
		yield return new PoolConnectionStringMustBeValidValidationRule();
		yield return new IdentificationServicePortAndSecurityConfigurationMustBeValidValidationRule();
		yield return new SessionServicePortAndSecurityConfigurationMustBeValidValidationRule();
		yield return new ServicePortsAreUniqueForDifferentlySecureServicesValidationRule(effectiveMobileModuleConfigurationResolver);
		yield return new SocketServerPortAndSecurityConfigurationMustBeSuppliedValidationRule();
		yield return new SocketServerPortMustBeUniqueValidationRule(effectiveMobileModuleConfigurationResolver);

		yield return new MobileServerHostnameMustBeSuppliedValidationRule();
		yield return new MobileSessionExpirationMustBeGreaterThanOneDayValidationRule();

		yield return new ApnsPushConfigurationMustBeValidValidationRule();

		yield return new MobileAuthenticationTokenSigningCertificateMustBeSuppliedValidationRule();

		yield return new SessionServiceBaseUrlMustBeValidUriValidationRule();
		yield return new ExternalFileDownloadServiceProxyBaseUrlMustBeValidUriValidationRule();
	}
}

/// <summary>Validation rule ensuring the mobile server hostname is supplied.</summary>
/// <seealso cref="IValidationRule{TData, TErrorCode}" />
internal sealed class MobileServerHostnameMustBeSuppliedValidationRule : IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	/// <summary>
	/// Null, empty and whitespace-only hostnames all produce the error.
	/// </summary>
	public IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		if (string.IsNullOrWhiteSpace(data.Hostname))
		{
			yield return new(MobileModuleValidationErrorCode.MobileServerHostnameNotSpecified, "The mobile server hostname is not specified.");
		}
	}
}

/// <summary>
/// Validation rule ensuring that the mobile module configuration specifies a minimum session expiration timeout interval of a
/// day.
/// </summary>
/// <seealso cref="IValidationRule{TData, TErrorCode}" />
internal sealed class MobileSessionExpirationMustBeGreaterThanOneDayValidationRule : IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	/// <summary>
	/// The rule runs only when expiration is enabled. The comparison is strictly less-than, so
	/// exactly one day passes: 23 hours fails and 24 hours passes.
	/// </summary>
	public IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		if (data.SessionExpirationEnabled && data.SessionExpirationTimeoutInterval < TimeSpan.FromDays(1))
		{
			yield return new(MobileModuleValidationErrorCode.MobileSessionExpirationLessThanOneDay, "The mobile session expiration is less than one day.");
		}
	}
}

/// <summary>
/// Validation rule which ensures the file download service proxy base URL is a valid URL if specified.
/// </summary>
/// <seealso cref="IValidationRule{TData, TErrorCode}" />
internal sealed class ExternalFileDownloadServiceProxyBaseUrlMustBeValidUriValidationRule : IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	/// <summary>
	/// An empty or null URL is accepted as not specified. A non-empty URL must be a well-formed
	/// absolute URI, so a relative path such as "/files" produces the error.
	/// </summary>
	public IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		if (!string.IsNullOrEmpty(data.ExternalFileDownloadServiceProxyBaseUrl)
			&& !Uri.IsWellFormedUriString(data.ExternalFileDownloadServiceProxyBaseUrl, UriKind.Absolute))
		{
			yield return new(MobileModuleValidationErrorCode.ExternalFileDownloadServiceProxyBaseUrlInvalid, "The file download service proxy URL is invalid.");
		}
	}
}

/// <summary>Validation rule which ensures the session service base URL is a valid URL if specified.</summary>
/// <seealso cref="IValidationRule{TData, TErrorCode}" />
internal sealed class SessionServiceBaseUrlMustBeValidUriValidationRule : IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	/// <summary>
	/// This follows the same pattern as the file download proxy rule: it is skipped when empty and
	/// otherwise requires a well-formed absolute URI.
	/// </summary>
	public IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		if (!string.IsNullOrEmpty(data.SessionServiceProxyBaseUrl)
			&& !Uri.IsWellFormedUriString(data.SessionServiceProxyBaseUrl, UriKind.Absolute))
		{
			yield return new(MobileModuleValidationErrorCode.SessionServiceUrlInvalid, "The session service URL is invalid.");
		}
	}
}

/// <summary>Validation rule ensuring the mobile authentication token signing certificate is supplied.</summary>
/// <seealso cref="IValidationRule{TData, TErrorCode}" />
internal sealed class MobileAuthenticationTokenSigningCertificateMustBeSuppliedValidationRule : IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	/// <summary>
	/// A null or empty thumbprint produces the error. This rule applies whatever platforms or
	/// services are enabled.
	/// </summary>
	public IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		if (string.IsNullOrEmpty(data.AuthenticationTokenSigningCertificateThumbprint))
		{
			yield return new(MobileModuleValidationErrorCode.AuthenticationTokenSigningCertificateNotSpecified, "The mobile authentication token signing certificate is not specified.");
		}
	}
}

/// <summary>
/// Validation rule that ensures the FCM push service URL is specified and valid when Android is a supported platform.
/// </summary>
/// <seealso cref="IValidationRule{TData, TErrorCode}" />
internal sealed class FcmPushServiceUrlMustBeValidValidationRule : IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	/// <summary>
	/// The rule stops with no errors when Android is not a supported platform. Its two later
	/// conditions exclude each other, so at most one error is produced. Uri.TryCreate is used here,
	/// which accepts some strings that IsWellFormedUriString in the other URL rules would reject.
	/// </summary>
	public IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		if (!data.SupportedPlatforms.HasFlag(MobilePlatforms.Android))
		{
			yield break;
		}

		if (string.IsNullOrEmpty(data.FcmPushServiceUrl))
		{
			yield return new(MobileModuleValidationErrorCode.FcmUrlNotSpecified, "The Firebase Cloud Messaging URL is not specified.");
		}

		if (!string.IsNullOrEmpty(data.FcmPushServiceUrl) && !Uri.TryCreate(data.FcmPushServiceUrl, UriKind.Absolute, out _))
		{
			yield return new(MobileModuleValidationErrorCode.FcmUrlInvalid, "The Firebase Cloud Messaging URL is not a valid URL.");
		}
	}
}

/// <summary>
/// Validation rule specifying the mobile identification service configuration must specify a valid port.
/// </summary>
/// <seealso cref="BaseServicePortAndSecurityConfigurationMustBeSuppliedValidationRule" />
internal sealed class IdentificationServicePortAndSecurityConfigurationMustBeValidValidationRule : BaseServicePortAndSecurityConfigurationMustBeSuppliedValidationRule
{
	/// <summary>
	/// The description is inserted into the base class messages, for example "The mobile
	/// identification service port is not valid."
	/// </summary>
	public IdentificationServicePortAndSecurityConfigurationMustBeValidValidationRule() : base("mobile identification")
	{
	}

	protected override MobileModuleValidationErrorCode InvalidServicePortErrorCode => MobileModuleValidationErrorCode.InvalidIdentificationServicePort;

	protected override MobileModuleValidationErrorCode MissingServiceSecurityCertificateThumbprintErrorCode => MobileModuleValidationErrorCode.IdentificationServiceCertificateThumbprintNotSpecified;

	/// <summary>
	/// This check always runs, because the identification values are also the session values
	/// whenever the override is off.
	/// </summary>
	public override IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		return Validate(data.IdentificationServicePort, data.IdentificationServiceSecurityDisabled, data.IdentificationServiceCertificateThumbprint);
	}
}

/// <summary>Validation rule specifying the socket server port must be different from the web service ports.</summary>
/// <seealso cref="IValidationRule{TData, TErrorCode}" />
internal sealed class SocketServerPortMustBeUniqueValidationRule : IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	/// <summary>
	/// This is the shared resolver used to obtain the effective session port.
	/// </summary>
	private readonly IEffectiveMobileModuleConfigurationResolver effectiveMobileModuleConfigurationResolver;
	public SocketServerPortMustBeUniqueValidationRule(IEffectiveMobileModuleConfigurationResolver effectiveMobileModuleConfigurationResolver)
	{
		AssertionHelper.NotNull(effectiveMobileModuleConfigurationResolver, nameof(effectiveMobileModuleConfigurationResolver));

		this.effectiveMobileModuleConfigurationResolver = effectiveMobileModuleConfigurationResolver;
	}
	/// <summary>
	/// The first check always runs. If the effective session port equals the identification port,
	/// the second comparison would repeat the first, so the method stops. For example,
	/// identification 443, override false and socket 443 yields exactly one error.
	/// </summary>
	public IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		if (data.SocketServerPort == data.IdentificationServicePort)
		{
			yield return new(MobileModuleValidationErrorCode.SocketAndWebServicesOnTheSamePort,
							 "The mobile socket server and identification web services are not hosted on different ports.");
		}

		// This is the identification port when the override is off, or SessionServicePort when it
		// is on.
		int sessionServicePort = effectiveMobileModuleConfigurationResolver.GetSessionServicePort(data);

		if (sessionServicePort == data.IdentificationServicePort)
		{
			yield break;
		}

		if (data.SocketServerPort == sessionServicePort)
		{
			yield return new(MobileModuleValidationErrorCode.SocketAndWebServicesOnTheSamePort,
							 "The mobile socket server and session web services are not hosted on different ports.");
		}
	}
}

/// <summary>
/// Validation rule specifying the mobile session service configuration must specify a valid port if overriding the
/// configuration.
/// </summary>
/// <seealso cref="BaseServicePortAndSecurityConfigurationMustBeSuppliedValidationRule" />
internal sealed class SessionServicePortAndSecurityConfigurationMustBeValidValidationRule : BaseServicePortAndSecurityConfigurationMustBeSuppliedValidationRule
{
	public SessionServicePortAndSecurityConfigurationMustBeValidValidationRule() : base("mobile session")
	{
	}

	protected override MobileModuleValidationErrorCode InvalidServicePortErrorCode => MobileModuleValidationErrorCode.InvalidSessionServicePort;

	protected override MobileModuleValidationErrorCode MissingServiceSecurityCertificateThumbprintErrorCode => MobileModuleValidationErrorCode.SessionServiceCertificateThumbprintNotSpecified;

	/// <summary>
	/// When the override is off, the session service uses the identification settings, which the
	/// identification rule already validates, so an empty sequence is returned.
	/// </summary>
	public override IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		if (!data.SessionServiceOverrideConfiguration)
		{
			return [];
		}

		return Validate(data.SessionServicePort, data.SessionServiceSecurityDisabled, data.SessionServiceCertificateThumbprint);
	}
}

/// <summary>
/// Validation rule specifying that the service ports are different when the services have different security settings.
/// </summary>
/// <seealso cref="IValidationRule{TData, TErrorCode}" />
internal sealed class ServicePortsAreUniqueForDifferentlySecureServicesValidationRule : IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	private readonly IEffectiveMobileModuleConfigurationResolver effectiveMobileModuleConfigurationResolver;
	public ServicePortsAreUniqueForDifferentlySecureServicesValidationRule(IEffectiveMobileModuleConfigurationResolver effectiveMobileModuleConfigurationResolver)
	{
		AssertionHelper.NotNull(effectiveMobileModuleConfigurationResolver, nameof(effectiveMobileModuleConfigurationResolver));

		this.effectiveMobileModuleConfigurationResolver = effectiveMobileModuleConfigurationResolver;
	}
	/// <summary>
	/// Two services may share a port only when their security settings match. For example,
	/// identification secured, override true, session port equal to the identification port and
	/// session security disabled gives an error. When the override is off, the effective session
	/// values equal the identification values, so this rule never reports an error.
	/// </summary>
	public IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		int sessionServicePort = effectiveMobileModuleConfigurationResolver.GetSessionServicePort(data);
		bool isSessionServiceSecured = effectiveMobileModuleConfigurationResolver.IsSessionServiceSecured(data);
		bool isIdentificationServiceSecured = !data.IdentificationServiceSecurityDisabled;

		if (sessionServicePort == data.IdentificationServicePort && isIdentificationServiceSecured != isSessionServiceSecured)
		{
			yield return new(MobileModuleValidationErrorCode.SecureAndNonSecureServicesOnSamePort, "The mobile identification web service and session web service have different security settings but are not hosted on different ports");
		}
	}
}
