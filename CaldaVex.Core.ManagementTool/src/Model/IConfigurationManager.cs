/*
 * Exposes the configuration workflow as a state that raises StateChanged on transitions, and loads
 * a configuration bundle, builds an update from a new bundle and commits that update.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal interface IConfigurationManager
	{
		event EventHandler<StateChangedEventArgs<ConfigurationManagerState>> StateChanged;

		bool CanUpdateWindowsFirewall { get; }

		ConfigurationManagerState State { get; }

		Task<ConfigurationBundle> LoadConfigurationAsync();

		void CommitConfigurationUpdate( ConfigurationUpdate configurationUpdate, bool updateSecurityConfiguration );

		ConfigurationUpdate GetConfigurationUpdate( ConfigurationBundle newConfiguration );
	}
}
