/*
 * Writes the configuration and the list of enabled modules through an IConfigurationSaver as one
 * step of the operation sequence. It always runs and is not a security operation. It is not
 * recoverable, so a failed save makes the runner roll back the steps before it. Its rollback is
 * the empty operation, so a successful save stays in place when a later step fails and rolls back.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	internal sealed class SaveConfigurationOperation : IManagementOperation
	{
		private readonly IConfigurationSaver configurationSaver;
		/// <summary>
		/// Enumerated by the saver, the log line and ToString, so a lazily built sequence is
		/// evaluated once for each of them.
		/// </summary>
		private readonly IEnumerable<ModuleIdentifier> enabledModules;
		private readonly ReadOnlyConfiguration configuration;

		public SaveConfigurationOperation( IConfigurationSaver configurationSaver, ReadOnlyConfiguration configuration,
		                                   IEnumerable<ModuleIdentifier> enabledModules )
		{
			this.configurationSaver = configurationSaver;
			this.configuration = configuration;
			this.enabledModules = enabledModules;
		}


		public IManagementOperation RollbackOperation
		{
			get { return EmptyOperation.Operation; }
		}

		public bool IsSecurityOperation
		{
			get { return false; }
		}

		public bool IsRecoverable
		{
			get { return false; }
		}

		public void Execute()
		{
			try
			{
				// The saver receives the configuration and modules exactly as supplied to the
				// constructor.
				configurationSaver.SaveConfiguration( configuration, enabledModules );
				Logger.Info( "Saved configuration '{0}' and enabled modules '{1}' to disk using configuration saver '{2}'.",
				             configuration, string.Join( ",", enabledModules ), configurationSaver );
			}
			catch ( Exception ex )
			{
				// Any failure, whatever its type, is wrapped so callers see a single exception
				// type.
				throw new ManagementOperationException(
				                                       "Could not save configuration to disk. See the inner exception for details.", ex );
			}
		}

		public override string ToString()
		{
			return
				string.Format(
				              "[SaveConfigurationOperation: Configuration='{0}', Enabled modules='{1}', Configuration Saver='{2}']",
				              configuration, string.Join( ",", enabledModules ), configurationSaver );
		}
	}
}
