/*
 * Checks whether a Windows account holds a named privilege, and grants it.
 */
using CaldaVex.Core.Common.Identity;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
	internal interface IAccountPrivilegesManager
	{
		bool HasPrivilege( string privilege, IWindowsAccount account );

		void AddPrivilege( string privilege, IWindowsAccount account );
	}
}
