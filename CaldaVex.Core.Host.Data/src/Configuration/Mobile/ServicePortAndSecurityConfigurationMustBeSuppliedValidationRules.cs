// ReSharper disable once CheckNamespace

namespace CaldaVex.Core.Host.Data.Configuration.Mobile;

using System.Collections.Generic;
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

/// <summary>Base validation rule specifying the service configuration supplied must be valid.</summary>
/// <seealso cref="IValidationRule{TData, TErrorCode}" />
internal abstract class BaseServicePortAndSecurityConfigurationMustBeSuppliedValidationRule : IValidationRule<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode>
{
	/// <summary>
	/// The description must not be null. It is inserted into both error messages built by Validate.
	/// </summary>
	protected BaseServicePortAndSecurityConfigurationMustBeSuppliedValidationRule(string description)
	{
		AssertionHelper.NotNull(description, nameof(description));

		Description = description;
	}
	protected string Description { get; }
	protected abstract MobileModuleValidationErrorCode InvalidServicePortErrorCode { get; }
	protected abstract MobileModuleValidationErrorCode MissingServiceSecurityCertificateThumbprintErrorCode { get; }
	/// <summary>
	/// The two checks are independent, so one call can yield both errors. Port validity is decided
	/// by NetworkAddressHelper.IsPortValid. A thumbprint is required unless security is disabled,
	/// and a whitespace-only thumbprint counts as missing. For example, an invalid port with
	/// security enabled and an empty thumbprint yields two errors.
	/// </summary>
	protected IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(int servicePort, bool isSecurityDisabled, string? securityCertificateThumbprint)
	{
		if (!NetworkAddressHelper.IsPortValid(servicePort))
		{
			yield return new(InvalidServicePortErrorCode, $"The {Description} service port is not valid.");
		}

		if (!isSecurityDisabled && string.IsNullOrWhiteSpace(securityCertificateThumbprint))
		{
			yield return new(MissingServiceSecurityCertificateThumbprintErrorCode, $"The {Description} service certificate thumbprint is not specified.");
		}
	}
	/// <summary>
	/// Each subclass chooses which port, security flag and thumbprint to pass to the protected
	/// overload, or returns nothing at all.
	/// </summary>
	public abstract IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data);
}

/// <summary>Validation rule specifying the socket server configuration must specify a valid port.</summary>
/// <seealso cref="BaseServicePortAndSecurityConfigurationMustBeSuppliedValidationRule" />
internal sealed class SocketServerPortAndSecurityConfigurationMustBeSuppliedValidationRule : BaseServicePortAndSecurityConfigurationMustBeSuppliedValidationRule
{
	/// <summary>
	/// The description text produces messages such as "The mobile socket service port is not
	/// valid."
	/// </summary>
	public SocketServerPortAndSecurityConfigurationMustBeSuppliedValidationRule() : base("mobile socket")
	{
	}
	protected override MobileModuleValidationErrorCode InvalidServicePortErrorCode => MobileModuleValidationErrorCode.InvalidSocketPort;
	protected override MobileModuleValidationErrorCode MissingServiceSecurityCertificateThumbprintErrorCode => MobileModuleValidationErrorCode.SocketServerCertificateThumbprintNotSpecified;
	/// <summary>
	/// The socket server is always validated, unlike the session service, which is validated only
	/// when overriding.
	/// </summary>
	public override IEnumerable<ValidationError<MobileModuleValidationErrorCode>> Validate(IReadOnlyMobileModuleConfiguration data)
	{
		AssertionHelper.NotNull(data, nameof(data));

		return Validate(data.SocketServerPort, data.SocketServerSecurityDisabled, data.SocketServerCertificateThumbprint);
	}
}
