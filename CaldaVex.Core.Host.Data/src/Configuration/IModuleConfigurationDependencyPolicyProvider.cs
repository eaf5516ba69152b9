/*
 * Declares how to build one dependency policy from a set of module identifiers.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration
{
	public interface IModuleConfigurationDependencyPolicyProvider
	{
		IModuleConfigurationDependencyPolicy GetFeatureConfigurationDependencyPolicy(IEnumerable<ModuleIdentifier> modules);
	}
}
