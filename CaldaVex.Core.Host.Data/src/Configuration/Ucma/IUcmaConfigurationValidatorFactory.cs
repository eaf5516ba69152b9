/*
 * Declares a factory that builds an IUcmaConfigurationValidator from the UCMA policy plus the four
 * inputs its methods take.
 */
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public interface IUcmaConfigurationValidatorFactory
  {
	  IUcmaConfigurationValidator CreateUcmaConfigurationValidator(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IUcmaConfigurationPolicy ucmaConfigurationPolicy, IReadOnlyUcmaAdaptorConfiguration ucmaAdaptorConfiguration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration);
  }
}
