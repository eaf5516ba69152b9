// ReSharper disable once CheckNamespace

namespace CaldaVex.Core.Host.Data.Configuration.Mobile;

using CaldaVex.Core.Common.Runtime;

/// <summary>Meta data access policy for the mobile module configuration.</summary>
/// <seealso cref="CaldaVex.Core.Host.Data.Configuration.Mobile.IMobileConfigurationPolicy" />
public sealed class MobileConfigurationPolicy : IMobileConfigurationPolicy
{
	/// <summary>
	/// Returns true unless socket server security is switched off. The checks in this class each
	/// assert a non-null configuration first and then read one or two of its flags.
	/// </summary>
	public bool IsSocketServerCertificateRequired(IReadOnlyMobileModuleConfiguration configuration)
	{
		AssertionHelper.NotNull(configuration, nameof(configuration));
		return !configuration.SocketServerSecurityDisabled;
	}
	public bool IsIdentificationServiceCertificateRequired(IReadOnlyMobileModuleConfiguration configuration)
	{
		AssertionHelper.NotNull(configuration, nameof(configuration));
		return !configuration.IdentificationServiceSecurityDisabled;
	}
	/// <summary>
	/// Session service settings apply only when the session service overrides the identification
	/// service settings. EffectiveMobileModuleConfigurationResolver uses the same flag to choose
	/// between the two sets.
	/// </summary>
	public bool IsSessionServiceConfigurationRequired(IReadOnlyMobileModuleConfiguration configuration)
	{
		AssertionHelper.NotNull(configuration, nameof(configuration));
		return configuration.SessionServiceOverrideConfiguration;
	}
	public bool IsSessionServiceSecurityRequired(IReadOnlyMobileModuleConfiguration configuration)
	{
		AssertionHelper.NotNull(configuration, nameof(configuration));
		return !configuration.SessionServiceSecurityDisabled;
	}
	public bool IsSessionExpirationTimeoutIntervalRequired(IReadOnlyMobileModuleConfiguration configuration)
	{
		AssertionHelper.NotNull(configuration, nameof(configuration));
		return configuration.SessionExpirationEnabled;
	}
	/// <summary>
	/// This is a HasFlag test on SupportedPlatforms, so a value carrying both Android and Apple
	/// satisfies this check and the Apple check.
	/// </summary>
	public bool IsAndroidConfigurationRequired(IReadOnlyMobileModuleConfiguration configuration)
	{
		AssertionHelper.NotNull(configuration, nameof(configuration));
		return configuration.SupportedPlatforms.HasFlag(MobilePlatforms.Android);
	}
	public bool IsAppleConfigurationApplicable(IReadOnlyMobileModuleConfiguration configuration)
	{
		AssertionHelper.NotNull(configuration, nameof(configuration));
		return configuration.SupportedPlatforms.HasFlag(MobilePlatforms.Apple);
	}
	/// <summary>
	/// APNS settings are required only when Apple is supported and APNS is not disabled. For
	/// example, Apple supported with IsApnsDisabled true gives false.
	/// </summary>
	public bool IsAppleApnsConfigurationRequired(IReadOnlyMobileModuleConfiguration configuration)
	{
		AssertionHelper.NotNull(configuration, nameof(configuration));
		return IsAppleConfigurationApplicable(configuration) && !configuration.IsApnsDisabled;
	}
	public bool IsServerPoolingConfigurationApplicable(IReadOnlyMobileModuleConfiguration configuration)
	{
		AssertionHelper.NotNull(configuration, nameof(configuration));
		return configuration.PoolingEnabled;
	}
	/// <summary>
	/// The preview setting is offered only while conversation information is shown in
	/// notifications.
	/// </summary>
	public bool IsNotificationMessagePreviewConfigurationAvailable(IReadOnlyMobileModuleConfiguration configuration)
	{
		AssertionHelper.NotNull(configuration, nameof(configuration));
		return !configuration.NotificationConversationInformationDisabled;
	}
	/// <summary>
	/// Preview counts as disabled when it is turned off directly or when conversation information
	/// is hidden. For example, preview enabled with conversation information disabled still gives
	/// true.
	/// </summary>
	public bool IsNotificationMessagePreviewConfigurationEffectivelyDisabled(IReadOnlyMobileModuleConfiguration configuration)
	{
		return configuration.NotificationMessagePreviewDisabled || configuration.NotificationConversationInformationDisabled;
	}
	public bool IsNotificationConversationInformationEffectivelyDisabled(IReadOnlyMobileModuleConfiguration configuration)
	{
		return configuration.NotificationConversationInformationDisabled;
	}
	public bool IsCopyPasteEffectivelyDisabled(IReadOnlyMobileModuleConfiguration configuration)
	{
		return configuration.CopyPasteDisabled;
	}
}
