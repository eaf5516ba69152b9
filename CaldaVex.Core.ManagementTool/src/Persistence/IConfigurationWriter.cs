/*
 * Writes a configuration and its enabled modules, using the given configuration environment for
 * file access.
 */
using System.Collections.Generic;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence
{
	internal interface IConfigurationWriter<in TConfiguration, in TModule>
	{
		void WriteConfiguration(TConfiguration configuration, IEnumerable<TModule> enabledModules, IConfigurationEnvironment environment);
	}
}
