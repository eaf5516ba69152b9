/*
 * Declares yes/no questions about a read-only mobile module configuration. Every member takes only
 * that configuration and returns a bool, so each answer can come from the passed values alone. The
 * Required, Applicable, Available and EffectivelyDisabled members stand on their own, and nothing
 * in the interface sets an order in which they must be called.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Mobile
{
  public interface IMobileConfigurationPolicy
  {
		bool IsSocketServerCertificateRequired(IReadOnlyMobileModuleConfiguration configuration);

		bool IsIdentificationServiceCertificateRequired(IReadOnlyMobileModuleConfiguration configuration);

		bool IsSessionServiceConfigurationRequired(IReadOnlyMobileModuleConfiguration configuration);

		bool IsSessionServiceSecurityRequired(IReadOnlyMobileModuleConfiguration configuration);

		bool IsSessionExpirationTimeoutIntervalRequired(IReadOnlyMobileModuleConfiguration configuration);

		bool IsAndroidConfigurationRequired(IReadOnlyMobileModuleConfiguration configuration);

		bool IsAppleConfigurationApplicable(IReadOnlyMobileModuleConfiguration configuration);

		bool IsAppleApnsConfigurationRequired(IReadOnlyMobileModuleConfiguration configuration);

		bool IsServerPoolingConfigurationApplicable(IReadOnlyMobileModuleConfiguration configuration);

		bool IsNotificationMessagePreviewConfigurationAvailable(IReadOnlyMobileModuleConfiguration configuration);

		bool IsNotificationMessagePreviewConfigurationEffectivelyDisabled(IReadOnlyMobileModuleConfiguration configuration);

		bool IsNotificationConversationInformationEffectivelyDisabled(IReadOnlyMobileModuleConfiguration configuration);

		bool IsCopyPasteEffectivelyDisabled(IReadOnlyMobileModuleConfiguration configuration);
	}
}
