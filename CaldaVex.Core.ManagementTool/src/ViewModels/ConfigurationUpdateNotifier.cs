namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System;

	using CaldaVex.Core.Common.Utilities;

	/// <summary>
	///     Represents an object which notifies listeners of changes to the configuration.
	/// </summary>
	internal sealed class ConfigurationUpdateNotifier : IConfigurationUpdateNotifier
	{
		#region Events

		/// <summary>
		///		The configuration has been updated.
		/// </summary>
		public event EventHandler<EventArgs> ConfigurationUpdated;

		/// <summary>
		///     Notifies listeners that configuration has been updated.
		/// </summary>
		public void NotifyConfigurationUpdated()
		{
			// The event is passed by reference so the utility can read the current subscriber list
			// itself; with no subscribers nothing is raised.
			EventUtilities.SafeRaise(this, ref ConfigurationUpdated, EventArgs.Empty);
		}

		#endregion
	}
}
