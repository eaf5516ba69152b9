using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Provides options on behaviour for configurations of <see cref="IReadOnlyGeneralManagementConfiguration"/>.
	/// </summary>
	internal sealed class GeneralManagementConfigurationPolicy : IGeneralManagementConfigurationPolicy
	{
		/// <summary>
		/// Determines whether HTTP proxy configuration is available for the specified general management
		/// configuration.
		/// </summary>
		/// <param name="generalManagementConfiguration">
		/// The general management configuration to determine HTTP proxy configuration availability for.
		/// </param>
		/// <returns>
		/// A value indicating whether HTTP proxy configuration is available for the specified configuration.
		/// </returns>
		public bool IsHttpProxyConfigurationAvailable(IReadOnlyGeneralManagementConfiguration generalManagementConfiguration)
        {
			// Proxy settings are offered whenever the proxy is enabled, whether or not the system
			// default proxy is used.
			return generalManagementConfiguration.IsHttpProxyEnabled;
        }

		/// <summary>
		/// Determines whether HTTP proxy configuration for a custom address is available for the specified general
		/// management configuration.
		/// </summary>
		/// <param name="generalManagementConfiguration">
		/// The general management configuration to determine custom address configuration availability for.
		/// </param>
		/// <returns>
		/// A value indicating whether HTTP proxy configuration for a custom address is available for the specified
		/// configuration.
		/// </returns>
		public bool IsHttpProxyCustomAddressRequired(IReadOnlyGeneralManagementConfiguration generalManagementConfiguration)
        {
			// A custom address is required only when the proxy is enabled and the system default
			// proxy is not used; this matches the condition under which the proxy address rule
			// reports an error.
			return generalManagementConfiguration.IsHttpProxyEnabled && !generalManagementConfiguration.UseSystemDefaultProxy;
        }
	}
}
