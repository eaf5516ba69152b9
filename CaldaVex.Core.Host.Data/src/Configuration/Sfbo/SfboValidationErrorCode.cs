/*
 * Lists Sfbo adaptor validation failures: one for requested modalities, then one NotSupplied code
 * per IReadOnlySfboAdaptorConfiguration setting, by name.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
  public enum SfboValidationErrorCode
  {
		InvalidRequestedSupportedModalities,

		LocalTenantApplicationIdNotSupplied,

		LocalTenantClientSecretNotSupplied,

		SfboAutodiscoveryUrlNotSupplied,

		LocalTenantAuthenticationContextUrlNotSupplied,

		LocalTenantOAuthEndpointUrlNotSupplied,

		MicrosoftTenantApplicationIdNotSupplied,

		CommonOAuthEndpointUrlNotSupplied,

		LocalTenantNameNotSupplied,

		ExchangeServicesUrlNotSupplied,
	}
}
