/*
 * Declares two Exchange connectivity checks: applicability from the module dependency policy
 * alone, and requirement from that plus the UCMA configuration, general policy and general
 * configuration; IUcmaConfigurationPolicy repeats both signatures.
 */
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public interface IUcmaConfigurationExchangeConnectivityPolicy
  {
	  bool IsExchangeConnectivityApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);

	  bool IsExchangeConnectivityRequired(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyUcmaAdaptorConfiguration configuration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
  }
}
