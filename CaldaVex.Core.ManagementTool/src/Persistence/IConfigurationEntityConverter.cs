/*
 * Converts between stored configuration types and the tool's model: one direction yields a
 * ConfigurationBundle, and the other builds a stored configuration plus module entries from module
 * identifiers.
 */
using System.Collections.Generic;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence
{
	internal interface IConfigurationEntityToModelEntityConverter<in TConfiguration>
	{
		ConfigurationBundle GetConfiguration(TConfiguration configuration);
	}

	internal interface IModelEntityToConfigurationEntityConverter<out TConfiguration, out TModule>
	{
		TConfiguration ConvertConfiguration(ReadOnlyConfiguration configuration);

		IEnumerable<TModule> GenerateModules(IEnumerable<ModuleIdentifier> moduleIdentifiers);
	}
}
