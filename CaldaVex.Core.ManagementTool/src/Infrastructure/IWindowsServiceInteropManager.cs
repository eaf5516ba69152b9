/*
 * Looks up the Windows account under which a named service logs on.
 */
using CaldaVex.Core.Common.Identity;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
	internal interface IWindowsServiceInteropManager
	{
		IWindowsAccount GetLogOnAccountForService( string serviceName );
	}
}
