/*
 * Declares the UCMA adaptor's configuration questions, each as a bool method. The inputs vary by
 * member: some read only the UCMA configuration, some only the module dependency policy, one only
 * the general configuration, and most Exchange members take the dependency policy, UCMA
 * configuration, general policy and general configuration together. The conversation-history and
 * Exchange-connectivity members match the signatures of the two narrower policy interfaces, so a
 * class implementing this one can also implement those with the same methods.
 */
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public interface IUcmaConfigurationPolicy
  {
	  /// <summary>
	  /// Two members share this line, IsAutoProvisioningEffectivelyEnabled and
	  /// IsGroupChatAutoProvisioningEffectivelyEnabled, and both read only the UCMA configuration.
	  /// </summary>
	  bool IsAutoProvisioningEffectivelyEnabled(IReadOnlyUcmaAdaptorConfiguration configuration);	  bool IsGroupChatAutoProvisioningEffectivelyEnabled(IReadOnlyUcmaAdaptorConfiguration configuration);

	  /// <summary>
	  /// This and the next three Available checks take only the UCMA configuration, so their
	  /// answers can rest on nothing but its properties.
	  /// </summary>
	  bool IsSecureConfigurationAvailable(IReadOnlyUcmaAdaptorConfiguration configuration);
	  bool IsAutoProvisioningAvailable(IReadOnlyUcmaAdaptorConfiguration configuration);
	  bool IsLookupServerAddressAvailable(IReadOnlyUcmaAdaptorConfiguration configuration);
	  bool AreMultipleGroupChatPoolAddressesAvailable(IReadOnlyUcmaAdaptorConfiguration configuration);
	  /// <summary>
	  /// Takes the module dependency policy and no UCMA configuration, so UCMA settings cannot
	  /// affect this answer through its arguments.
	  /// </summary>
	  bool IsTroubleshootingModeApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
	  /// <summary>
	  /// The two untrusted-connection checks read only the UCMA configuration, where
	  /// UseUntrustedConnection and IsUntrustedConnectionTransportSecurityDisabled are the matching
	  /// switches.
	  /// </summary>
	  bool IsUseUntrustedConnectionEffectivelyEnabled(IReadOnlyUcmaAdaptorConfiguration configuration);
	  bool IsDisableUntrustedConnectionTransportSecurityEffectivelyEnabled(IReadOnlyUcmaAdaptorConfiguration configuration);
	  /// <summary>
	  /// These five match IUcmaConfigurationConversationHistoryPolicy member for member, including
	  /// parameter order.
	  /// </summary>
	  bool IsConversationHistoryLoadingSavingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
	  bool IsConversationHistorySavingAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
	  bool IsConversationHistorySavingEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration);
	  bool IsConversationHistoryLoadingAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration);
	  bool IsConversationHistoryLoadingEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration);
	  /// <summary>
	  /// Like the troubleshooting check, this takes only the dependency policy, with no
	  /// configuration values.
	  /// </summary>
	  bool IsActiveDirectoryAuthenticationApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
	  /// <summary>
	  /// The four Active Directory Required checks read only the UCMA configuration, whose switches
	  /// IsActiveDirectoryAutodiscoveryEnabled, UseDefaultActiveDirectoryServerPort and
	  /// UseDefaultActiveDirectoryNamingContext are the inputs available to them.
	  /// </summary>
	  bool IsActiveDirectoryForestRequired(IReadOnlyUcmaAdaptorConfiguration configuration);
	  bool IsActiveDirectoryServerNameRequired(IReadOnlyUcmaAdaptorConfiguration configuration);
	  bool IsActiveDirectoryServerPortRequired(IReadOnlyUcmaAdaptorConfiguration configuration);
	  bool IsActiveDirectoryNamingContextRequired(IReadOnlyUcmaAdaptorConfiguration configuration);
	  /// <summary>
	  /// Takes the general policy and general configuration but no UCMA configuration, so
	  /// CustomPreferencesRepositoryDirectory itself cannot affect whether it is required.
	  /// </summary>
	  bool IsCustomPreferencesRepositoryRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
	  /// <summary>
	  /// Exchange applicability needs only the dependency policy, while the requirement on the next
	  /// line needs all four inputs.
	  /// </summary>
	  bool IsExchangeConnectivityApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
	  bool IsExchangeConnectivityRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
	  /// <summary>
	  /// These four take the same four arguments in the same order as
	  /// IsExchangeConnectivityRequired, so a caller can pass one set of values to each.
	  /// </summary>
	  bool IsExchangeWebServicesAutodiscoveryEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
	  bool IsUsingDefaultExchangeAutodiscoverUrlsEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
	  bool AreExchangeAutodiscoverUrlsRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
	  bool IsExchangeWebServicesUrlRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
	  /// <summary>
	  /// Decline-while-away checks: applicability takes only the dependency policy and availability
	  /// only the general configuration, while the effective state takes general configuration
	  /// first and UCMA configuration second, the reverse of other members that take both.
	  /// </summary>
	  bool IsDeclineIncomingConversationsWhileAwayApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
	  bool IsDeclineIncomingConversationsWhileAwayFieldAvailable(IReadOnlyGeneralConfiguration generalConfiguration);
	  bool IsDeclineIncomingConversationsWhileAwayFieldEffectivelyEnabled(IReadOnlyGeneralConfiguration generalConfiguration, IReadOnlyUcmaAdaptorConfiguration ucmaAdaptorConfiguration);
  }
}
