// ReSharper disable once CheckNamespace

namespace CaldaVex.Core.Host.Data.Configuration.Media;

using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime.Validation;

/// <summary>The call routing configuration for voice calls and video calls.</summary>
/// <seealso cref="IReadOnlyCallRoutingConfiguration" />
public class CallRoutingConfiguration : IReadOnlyCallRoutingConfiguration
{
	/// <summary>
	/// May be null; the validation rule decides how a missing or empty list is treated.
	/// </summary>
	public IEnumerable<IceServerConfiguration>? IceServers { get; set; }
}

/// <summary>Call routing configuration validator.</summary>
/// <seealso cref="DataValidator{TData,TErrorCode}"/>
/// <seealso cref="CallRoutingValidationErrorCode"/>
/// <seealso cref="IReadOnlyCallRoutingConfiguration"/>
public sealed class CallRoutingConfigurationValidator : DataValidator<IReadOnlyCallRoutingConfiguration, CallRoutingValidationErrorCode>
{
	public CallRoutingConfigurationValidator() : base(CreateValidationRules())
	{
	}
	private static IEnumerable<IValidationRule<IReadOnlyCallRoutingConfiguration, CallRoutingValidationErrorCode>> CreateValidationRules()
	{
		// The only rule; any further call routing checks must be yielded here to take part in
		// validation.
		yield return new IceServersMustHaveValidConfigurationValidationRule();
	}
}

/// <summary>Configuration for an ICE (Interactive Connectivity Establishment) server.</summary>
public sealed class IceServerConfiguration
{
	/// <summary>Initializes a new instance of the <see cref="IceServerConfiguration" /> class.</summary>
	/// <param name="serverAddress">The address of the ICE server.</param>
	/// <param name="userName">The username used to authenticate with the ICE server.</param>
	/// <param name="password">The password used to authenticate with the ICE server.</param>
	public IceServerConfiguration(string serverAddress, string userName, string password)
	{
		// Values are stored as given, with no null or format checks; validation happens in the
		// call routing validator.
		ServerAddress = serverAddress;
		UserName = userName;
		Password = password;
	}

	public string ServerAddress { get; }

	public string UserName { get; }

	public string Password { get; }
}
