/*
 * Exposes the adaptor's tenant identity, client secret, OAuth URL templates and service URLs as
 * get-only strings.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
  public interface IReadOnlySfboAdaptorConfiguration
  {
	  string LocalTenantName { get; }

	  string LocalTenantApplicationId { get; }
	  string LocalTenantClientSecret { get; }
	  string SfboAutodiscoveryUrl { get; }
	  string LocalTenantAuthenticationContextUrlTemplate { get; }
	  string LocalTenantOAuthEndpointUrlTemplate { get; }
	  string MicrosoftTenantApplicationId { get; }
	  string CommonOAuthEndpointUrl { get; }
	  string ExchangeServicesUrl { get; }
  }
}
