/*
 * Declares the conversation-history predicates of the UCMA adaptor. Inputs grow step by step:
 * applicability needs only the module dependency policy, saving availability adds the general
 * configuration, and the remaining three also take the UCMA configuration.
 * IUcmaConfigurationPolicy declares the same five signatures.
 */
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public interface IUcmaConfigurationConversationHistoryPolicy
  {
	  bool IsConversationHistoryLoadingSavingApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
	  bool IsConversationHistorySavingAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
	  bool IsConversationHistorySavingEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration);
	  bool IsConversationHistoryLoadingAvailable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration);
	  bool IsConversationHistoryLoadingEffectivelyEnabled(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration);
  }
}
