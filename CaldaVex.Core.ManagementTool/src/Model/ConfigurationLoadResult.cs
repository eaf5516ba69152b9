using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Represents the result of loading configuration via <see cref="IConfigurationStore"/> and
	/// <see cref="IActiveConfigurationStore"/>.
	/// </summary>
	internal sealed class ConfigurationLoadResult
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationLoadResult"/> class.
		/// </summary>
		/// <param name="configuration">
		/// The loaded configuration.
		/// </param>
		/// <param name="loadStatus">
		/// The load status.
		/// </param>
		public ConfigurationLoadResult (ConfigurationBundle configuration, ConfigurationLoadStatus loadStatus)
		{
			// Only the configuration is checked; the load status is a value and always present.
			AssertionHelper.NotNull(configuration, nameof(configuration));

			Configuration = configuration;
			LoadStatus = loadStatus;
		}

		#endregion Constructors

		#region Properties

		/*---------------------------------------------------------------------*/

		#region ConfigurationLoadResult Implementation

		/// <summary>
		/// Gets the loaded configuration.
		/// </summary>
		public ConfigurationBundle Configuration
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the load status.
		/// </summary>
		public ConfigurationLoadStatus LoadStatus
		{
			get;
			private set;
		}

		#endregion ConfigurationLoadResult Implementation

		/*---------------------------------------------------------------------*/

		#endregion Properties
	}
}
