namespace CaldaVex.Core.ManagementTool.Model
{
	internal enum ConfigurationManagerState
	{
		/// <summary>
		///     Waiting for something to call <see cref="IConfigurationManager.LoadConfigurationAsync" /> or
		///     <see cref="IConfigurationManager.CommitConfigurationUpdate" />
		/// </summary>
		Initial,

		/// <summary>
		///     In the process of loading the configuration. Will transition to either
		///     <see cref="LoadFailed" /> or <see cref="LoadedAndUpToDate" />.
		/// </summary>
		Loading,

		/// <summary>
		///     Failed to load, waiting for something to call <see cref="IConfigurationManager.LoadConfigurationAsync" /> or
		///     <see cref="IConfigurationManager.CommitConfigurationUpdate" />
		/// </summary>
		LoadFailed,

		/// <summary>
		///     Connected to the machine, waiting for something to open an editor.
		/// </summary>
		LoadedAndUpToDate,

		/// <summary>
		///     The UCMA application has not been published yet.  The app cannot proceed with the wizard if still in this state.
		/// </summary>
		LoadedAndPendingFirstSave,

		/// <summary>
		///     The UCMA application has been saved while the CaldaVex Core service is running.  The app can continue with the wizard
		///     if in this state.
		/// </summary>
		LoadedAndPendingUpdate,

		/// <summary>
		///     In the process of inspecting the local configuration, will transition away when complete.
		/// </summary>
		Inspecting,

		/// <summary>
		///     In the process of performing management operations and saving the configuration to the Host.
		/// </summary>
		Saving
	}
}
