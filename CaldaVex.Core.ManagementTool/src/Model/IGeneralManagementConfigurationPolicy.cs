/*
 * Answers, from the general configuration, whether HTTP proxy settings are available and whether a
 * custom proxy address is required.
 */
namespace CaldaVex.Core.ManagementTool.Model
{
	internal interface IGeneralManagementConfigurationPolicy
	{
		bool IsHttpProxyConfigurationAvailable( IReadOnlyGeneralManagementConfiguration generalManagementConfiguration );

		bool IsHttpProxyCustomAddressRequired( IReadOnlyGeneralManagementConfiguration generalManagementConfiguration );
	}
}
