/*
 * Builds a summary of a configuration update from its management operations.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal interface IConfigurationUpdateSummaryBuilder
	{
		ConfigurationUpdateSummary GetConfigurationUpdateSummary( IEnumerable<IManagementOperation> managementOperations );
	}
}
