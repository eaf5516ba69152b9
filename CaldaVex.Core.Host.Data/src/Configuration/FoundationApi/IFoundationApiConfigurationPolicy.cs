/*
 * Declares a decision on whether a certificate is required, based on FoundationApi settings.
 */
namespace CaldaVex.Core.Host.Data.Configuration.FoundationApi
{
	public interface IFoundationApiConfigurationPolicy
	{
		bool IsCertificateRequired(IReadOnlyFoundationApiModuleConfiguration configuration);
	}
}
