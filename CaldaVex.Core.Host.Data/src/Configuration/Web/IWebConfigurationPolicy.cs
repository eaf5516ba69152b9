/*
 * Declares web configuration questions about which settings are required, applicable or in effect.
 * Every member takes only the read-only web configuration and returns a bool, so no order of calls
 * is needed.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Web
{
  public interface IWebConfigurationPolicy
  {
	  bool IsCertificateRequired(IReadOnlyWebModuleConfiguration configuration);
	  bool IsAuthenticationMechanismSelectionAvailable(IReadOnlyWebModuleConfiguration configuration);
	  bool IsAuthenticationMechanismSelectionEffectivelyEnabled(IReadOnlyWebModuleConfiguration configuration);
	  bool IsWindowsAuthenticationProtocolRequired(IReadOnlyWebModuleConfiguration configuration);
	  bool IsPreAuthenticatedHttpHeaderNameRequired(IReadOnlyWebModuleConfiguration configuration);
	  bool IsAuthenticationFailureRedirectUrlRequired(IReadOnlyWebModuleConfiguration configuration);
	  bool IsLogOffRedirectUrlApplicable(IReadOnlyWebModuleConfiguration configuration);
  }
}
