/*
 * Builder in which With returns a builder for a new set of module identifiers and a new dependency
 * policy, and Build turns a configuration bundle into a ConfigurationStructure.
 */
using System.Collections.Generic;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
    internal interface IConfigurationStructureBuilder
    {
        IConfigurationStructureBuilder With(
            IEnumerable<ModuleIdentifier> newFeatures,
            IModuleConfigurationDependencyPolicy newModuleConfigurationDependencyPolicy);

        ConfigurationStructure Build(
            ConfigurationBundle configuration);
    }
}
