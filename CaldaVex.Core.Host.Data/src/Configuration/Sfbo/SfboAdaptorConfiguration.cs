/*
 * Mutable holder for the Sfbo adaptor settings as plain string auto-properties that accept null.
 * Each of the nine values is required by one rule in SfboConfigurationValidator, which rejects
 * null, empty or whitespace text; the two Template values are checked only for presence.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	/// <inheritdoc />
	public class SfboAdaptorConfiguration : IReadOnlySfboAdaptorConfiguration
	{
		/// <inheritdoc />
		public string LocalTenantApplicationId
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string LocalTenantClientSecret
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string SfboAutodiscoveryUrl
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string LocalTenantAuthenticationContextUrlTemplate
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string LocalTenantOAuthEndpointUrlTemplate
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string MicrosoftTenantApplicationId
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string CommonOAuthEndpointUrl
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string LocalTenantName
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string ExchangeServicesUrl
		{
			get;
			set;
		}
	}
}
