using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	///     Describes a facility for executing <see cref="IManagementOperation" />.
	/// </summary>
	internal interface IManagementOperationsRunner
	{
		/// <summary>
		/// The queue is consumed; security operations run only when executeSecurityOperations is
		/// true.
		/// </summary>
		void ExecuteManagementOperations( Queue<IManagementOperation> managementOperations, bool executeSecurityOperations );
	}
}
