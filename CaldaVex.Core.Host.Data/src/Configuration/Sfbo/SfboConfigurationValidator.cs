using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration.General;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	/// <summary>
	/// This class validates an object that implements <see cref="IReadOnlySfboAdaptorConfiguration"/>.
	/// </summary>
	public sealed class SfboConfigurationValidator : DataValidator<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		/// <summary>
		/// Initializes a new <see cref="SfboConfigurationValidator"/> object using the specified <paramref name="generalConfiguration" />.
		/// </summary>
		/// <param name="generalConfiguration">
		/// An object implementing <see cref="IReadOnlyGeneralConfiguration"/> that provides
		/// the general configuration.
		/// </param>
		public SfboConfigurationValidator(IReadOnlyGeneralConfiguration generalConfiguration) : base(GetValidationRules(generalConfiguration))
		{
		}

		/// <summary>
		/// Because this is an iterator, the null check runs only when the rules are first
		/// enumerated, not in the constructor call itself.
		/// </summary>
		private static IEnumerable<IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>> GetValidationRules(IReadOnlyGeneralConfiguration generalConfiguration)
		{
			AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

			// The modality rule comes first and depends on the general configuration rather than
			// on the connector data.
			yield return new OnlySupportedModalitiesMustBeEnabledValidationRule(generalConfiguration);

			// None of the following rules assert non-null data, so a null configuration throws
			// when they run.
			yield return new LocalTenantApplicationIdMustBeSuppliedValidationRule();
			yield return new LocalTenantNameMustBeSuppliedValidationRule();
			yield return new LocalTenantAuthenticationContextUrlMustBeSuppliedValidationRule();
			yield return new LocalTenantClientSecretMustBeSuppliedValidationRule();
			yield return new LocalTenantOAuthEndpointUrlMustBeSuppliedValidationRule();
			yield return new MicrosoftTenantApplicationIdMustBeSuppliedValidationRule();
			yield return new SfboAutodiscoveryUrlMustBeSuppliedValidationRule();
			yield return new CommonOAuthEndpointUrlMustBeSuppliedValidationRule();
			yield return new ExchangeServicesUrlMustBeSuppliedValidationRule();
		}
	}
}
