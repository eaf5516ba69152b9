/*
 * Declares how the effective mobile session-service settings are worked out. Several decisions
 * have two overloads. One overload reads a mobile module configuration. The other takes the raw
 * identification-service value, the session-service value and an override flag.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Mobile
{
	public interface IEffectiveMobileModuleConfigurationResolver
	{
		/// <summary>
		/// The local host name is passed in, so the result can draw on it as well as on the
		/// configuration.
		/// </summary>
		string GetPublicHostname(IReadOnlyMobileModuleConfiguration mobileModuleConfiguration, string localHostName);
		int GetSessionServicePort(IReadOnlyMobileModuleConfiguration mobileModuleConfiguration);
		int GetSessionServicePort(int identificationServicePort, int sessionServiceSecurityPort, bool overrideConfigurationForSessionService);
		bool IsSessionServiceSecured(IReadOnlyMobileModuleConfiguration mobileModuleConfiguration);
		bool IsSessionServiceSecured(bool identificationServiceSecurityDisabled, bool sessionServiceSecurityDisabled, bool overrideConfigurationForSessionService);
		string GetSessionServiceCertificateThumbprint(IReadOnlyMobileModuleConfiguration mobileModuleConfiguration);
		/// <summary>
		/// This method is generic, so the same choice between the two certificates works for any
		/// certificate representation.
		/// </summary>
		TCertificate GetSessionServiceCertificate<TCertificate>(TCertificate identificationServiceCertificate, TCertificate sessionServiceCertificate, bool overrideConfigurationForSessionService);
		bool IsLongPollingEnabled(IReadOnlyMobileModuleConfiguration mobileModuleConfiguration);
	}
}
