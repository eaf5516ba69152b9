/*
 * Persists a read-only configuration together with the identifiers of the modules to enable.
 */
using System.Collections.Generic;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.Web;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal interface IConfigurationSaver
	{
		void SaveConfiguration( ReadOnlyConfiguration configuration, IEnumerable<ModuleIdentifier> enabledModules );
	}
}
