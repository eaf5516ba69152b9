/*
 * Builds the queue of management operations for a commit, either from the new configuration and
 * the old bundle or as a save-only sequence.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal interface IManagementOperationsBuilder
	{
		Queue<IManagementOperation> BuildManagementOperations( ReadOnlyConfiguration newConfiguration,
		                                                       ConfigurationBundle oldConfiguration );

		Queue<IManagementOperation> BuildSaveOnlyManagementOperations( ReadOnlyConfiguration newConfiguration );
	}
}
