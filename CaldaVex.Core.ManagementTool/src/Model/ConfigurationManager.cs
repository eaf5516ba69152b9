/*
 * Coordinates loading, inspecting and saving the service configuration behind a state machine that
 * rejects calls made out of order. LoadConfigurationAsync must run first: it loads and normalizes
 * the bundle and, when existing configuration was found, keeps a clone as the reference
 * configuration. GetConfigurationUpdate validates a proposed bundle against that reference and
 * builds either full or save-only management operations plus a summary, without running them.
 * CommitConfigurationUpdate runs those operations and, on success, replaces the reference with a
 * clone of the new bundle. Every state change is logged and re-raised through StateChanged.
 */
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal sealed class ConfigurationManager : IConfigurationManager
	{
		/// <summary>
		/// Raised synchronously from inside each state machine transition, so handlers run before
		/// the method that triggered the transition continues.
		/// </summary>
		public event EventHandler<StateChangedEventArgs<ConfigurationManagerState>> StateChanged;

		/// <summary>
		/// True only when the firewall manager reports itself both initialized and enabled.
		/// </summary>
		public bool CanUpdateWindowsFirewall => this.firewallManager.IsInitialized && this.firewallManager.IsEnabled;
		public ConfigurationManagerState State => this.stateMachine.State;

		public ConfigurationManager(
			IConfigurationLoader configurationLoader,
			IConfigurationUpdateSummaryBuilder configurationUpdateSummaryBuilder,
			IManagementOperationsBuilder managementOperationsBuilder,
			IManagementOperationsRunner managementOperationsRunner,
			IConfigurationNormalizer configurationNormalizer,
			IFirewallManager firewallManager,
			IConfigurationValidatorPackageFactory configurationValidatorPackageFactory)
		{
			AssertionHelper.NotNull(configurationLoader, nameof(configurationLoader));
			AssertionHelper.NotNull(configurationUpdateSummaryBuilder, nameof(configurationUpdateSummaryBuilder));
			AssertionHelper.NotNull(managementOperationsBuilder, nameof(managementOperationsBuilder));
			AssertionHelper.NotNull(managementOperationsRunner, nameof(managementOperationsRunner));
			AssertionHelper.NotNull(configurationNormalizer, nameof(configurationNormalizer));
			AssertionHelper.NotNull(firewallManager, nameof(firewallManager));
			AssertionHelper.NotNull(configurationValidatorPackageFactory, nameof(configurationValidatorPackageFactory));

			this.configurationLoader = configurationLoader;
			this.configurationUpdateSummaryBuilder = configurationUpdateSummaryBuilder;
			this.managementOperationsBuilder = managementOperationsBuilder;
			this.managementOperationsRunner = managementOperationsRunner;
			this.configurationNormalizer = configurationNormalizer;
			this.firewallManager = firewallManager;
			this.configurationValidatorPackageFactory = configurationValidatorPackageFactory;

			// The machine starts in Initial. Only the transitions declared below are accepted; any
			// other request makes Transition return false.
			var stateMachineFactory = new StateMachineFactory<ConfigurationManagerState>(ConfigurationManagerState.Initial);

			// Initial can only move to Loading, so configuration can be loaded once per instance.
			// LoadFailed declares no outgoing transitions, so after a failed load no further load,
			// inspect or save is possible.
			stateMachineFactory
				.When(ConfigurationManagerState.Initial)
				.CanTransition(ConfigurationManagerState.Loading);

			stateMachineFactory
				.When(ConfigurationManagerState.Loading)
				.CanTransition(ConfigurationManagerState.LoadFailed)
				.CanTransition(ConfigurationManagerState.LoadedAndUpToDate)
				.CanTransition(ConfigurationManagerState.LoadedAndPendingFirstSave)
				.CanTransition(ConfigurationManagerState.LoadedAndPendingUpdate);

			// Each of the three loaded states can enter Saving or Inspecting. Both of those lead
			// back only to a loaded state, which lets commit and inspect return to whichever
			// loaded state they started from.
			stateMachineFactory
				.When(ConfigurationManagerState.LoadedAndUpToDate)
				.CanTransition(ConfigurationManagerState.Saving)
				.CanTransition(ConfigurationManagerState.Inspecting);

			stateMachineFactory
				.When(ConfigurationManagerState.LoadedAndPendingFirstSave)
				.CanTransition(ConfigurationManagerState.Saving)
				.CanTransition(ConfigurationManagerState.Inspecting);

			stateMachineFactory
				.When(ConfigurationManagerState.LoadedAndPendingUpdate)
				.CanTransition(ConfigurationManagerState.Saving)
				.CanTransition(ConfigurationManagerState.Inspecting);

			// Saving may return to any loaded state so that a failed commit can restore its
			// initial state, while a successful one moves to LoadedAndUpToDate.
			stateMachineFactory
				.When(ConfigurationManagerState.Saving)
				.CanTransition(ConfigurationManagerState.LoadedAndUpToDate)
				.CanTransition(ConfigurationManagerState.LoadedAndPendingFirstSave)
				.CanTransition(ConfigurationManagerState.LoadedAndPendingUpdate);

			stateMachineFactory
				.When(ConfigurationManagerState.Inspecting)
				.CanTransition(ConfigurationManagerState.LoadedAndUpToDate)
				.CanTransition(ConfigurationManagerState.LoadedAndPendingFirstSave)
				.CanTransition(ConfigurationManagerState.LoadedAndPendingUpdate);
			
			this.stateMachine = stateMachineFactory.CreateStateMachine();
			// Subscribing after creation means the starting Initial state produces no StateChanged
			// event.
			this.stateMachine.StateChanged += this.OnStateChanged;
		}

		public async Task<ConfigurationBundle> LoadConfigurationAsync()
		{
			// Enter the loading state.
			if (!this.stateMachine.Transition(ConfigurationManagerState.Loading))
			{
				// The Loading transition is only valid from Initial, so a second call or a call
				// after a failed load ends here.
				throw new InvalidOperationException(string.Format("Cannot load configuration as configuration has already been loaded. The current state is '{0}'.", this.stateMachine.State));
			}

			// Invoke the configuration loading mechanism.
			ConfigurationLoadResult configurationLoadResult;
			ConfigurationBundle loadedConfiguration;
			try
			{
				// Any exception from the loader or the normalizer moves the manager to LoadFailed
				// and is rethrown with its original stack.
				configurationLoadResult = await this.configurationLoader.LoadConfigurationAsync();
				loadedConfiguration = configurationLoadResult.Configuration;

				// Normalize the configuration after loading it as some of the configuration may have null values.
				this.configurationNormalizer.NormalizeConfiguration(loadedConfiguration);
			}
			catch (Exception)
			{
				// Attempt to move to the load failed state if loading failed.
				if (!this.stateMachine.Transition(ConfigurationManagerState.LoadFailed))
				{
					Logger.Warn("Failed to transition to state '{0}' when handling failure to load configuration. The current state is '{1}'.", ConfigurationManagerState.LoadFailed, this.stateMachine.State);
				}

				throw;
			}

			// Determine the next state to enter based on the configuration load result.
			ConfigurationLoadStatus configurationLoadStatus = configurationLoadResult.LoadStatus;

			// LoadedFromCurrentVersion leads to LoadedAndUpToDate and UpgradedFromPreviousVersion
			// leads to LoadedAndPendingUpdate. Any other status leads to LoadedAndPendingFirstSave
			// and leaves currentConfiguration null.
			if (configurationLoadStatus == ConfigurationLoadStatus.LoadedFromCurrentVersion || configurationLoadStatus == ConfigurationLoadStatus.UpgradedFromPreviousVersion)
			{
				ConfigurationManagerState nextState = configurationLoadStatus == ConfigurationLoadStatus.LoadedFromCurrentVersion
					? ConfigurationManagerState.LoadedAndUpToDate
					: ConfigurationManagerState.LoadedAndPendingUpdate;

				// The reference is a separate bundle from the one returned to the caller, so the
				// caller can edit the returned bundle while the loaded values stay available for
				// comparison.
				Logger.Verbose("Saving initial cloned version of loaded configuration as existing configuration was found during loading and transitioning to state '{0}' as the configuration load status is '{1}'.", nextState, configurationLoadStatus);

				// Clone the loaded configuration for use as the initial saved version.
				this.currentConfiguration = (ConfigurationBundle) loadedConfiguration.Clone();

				if (!this.stateMachine.Transition(nextState))
				{
					// Reaching this means the state changed unexpectedly after entering Loading.
					// The exception is thrown with no inner exception.
					throw new InitializationException(string.Format("Failed to transition to loaded state '{0}'. The current state is '{1}'.", nextState, this.stateMachine.State), null);
				}
			}
			else
			{
				// In this case there is no reference configuration, so a later
				// GetConfigurationUpdate passes null as the existing configuration to the
				// operations builder.
				Logger.Verbose("Maintaining empty reference configuration and transitioning to state '{0}' as no existing configuration was found during loading.", ConfigurationManagerState.LoadedAndPendingFirstSave);

				if (!this.stateMachine.Transition(ConfigurationManagerState.LoadedAndPendingFirstSave))
				{
					throw new InitializationException(string.Format("Failed to transition to loaded state '{0}'. The current state is '{1}'.", ConfigurationManagerState.LoadedAndPendingFirstSave, this.stateMachine.State), null);
				}
			}

			// Returns the same normalized instance that was loaded, not the clone kept as the
			// reference.
			return configurationLoadResult.Configuration;
		}

		public void CommitConfigurationUpdate(ConfigurationUpdate configurationUpdate, bool updateSecurityConfiguration)
		{
			AssertionHelper.NotNull(configurationUpdate, nameof(configurationUpdate));

			// Remembered so that a failed commit can return to the loaded state it started from.
			ConfigurationManagerState initialState = this.stateMachine.State;

			// Enter the updating state.
			if (!this.stateMachine.Transition(ConfigurationManagerState.Saving))
			{
				throw new InvalidOperationException(string.Format("Cannot save configuration as configuration cannot be saved in state '{0}'.", initialState));
			}

			// Update the system configuration through the configuration manager.
			Logger.Verbose("Executing commit of configuration update by running '{0}' operations with security updates {1}.", configurationUpdate.ManagementOperations.Count, updateSecurityConfiguration ? "enabled" : "disabled");
			
			try
			{
				// Operations run in the order of the queue built by GetConfigurationUpdate. The
				// security flag is passed through unchanged.
				this.managementOperationsRunner.ExecuteManagementOperations(configurationUpdate.ManagementOperations, updateSecurityConfiguration);

				// Assume that the configuration has been saved successfully at this point.
				Logger.Verbose("Finishing commit of configuration update by cloning new configuration as local reference and notifying of success.");
				// The reference is replaced only after every operation has run without throwing.
				// If any operation throws, currentConfiguration keeps its previous value.
				this.currentConfiguration = (ConfigurationBundle) configurationUpdate.NewConfiguration.Clone();
			}
			catch (Exception)
			{
				// Attempt to transition to the initial state if commiting the update fails.
				if (!this.stateMachine.Transition(initialState))
				{
					Logger.Warn("Failed to transition to state '{0}' when handling failure to save configuration. The current state is '{1}'.", initialState, this.stateMachine.State);
				}

				// The state has already been restored, so the caller can inspect or save again
				// after a failure.
				throw;
			}

			// Move to the up to date state after handling a successful save.
			if (!this.stateMachine.Transition(ConfigurationManagerState.LoadedAndUpToDate))
			{
				// A successful save always targets LoadedAndUpToDate, whether the commit began
				// from up to date, pending update or pending first save. A refused transition is
				// only logged.
				Logger.Warn("Failed to transition to state '{0}' after configuration save. The current state is '{1}'.", ConfigurationManagerState.LoadedAndUpToDate, this.stateMachine.State);
			}
		}

		public ConfigurationUpdate GetConfigurationUpdate(ConfigurationBundle newConfiguration)
		{
			AssertionHelper.NotNull(newConfiguration, nameof(newConfiguration));

			// Inspection always returns to this state whether it succeeds or throws, because the
			// restore is in the finally block.
			ConfigurationManagerState initialState = this.stateMachine.State;

			// Enter the inspecting state.
			if (!this.stateMachine.Transition(ConfigurationManagerState.Inspecting))
			{
				throw new InvalidOperationException(string.Format("Cannot inspect for configuration update as configuration cannot be saved in state '{0}'.", initialState));
			}

			Logger.Verbose("Building configuration update snapshot for new configuration '{0}' from existing configuration '{1}' by cloning and validating.", 
				newConfiguration,
				this.currentConfiguration);

			try
			{
				// Clone the incoming configuration and create a snapshot.
				CloneableFoundationApiModuleConfiguration foundationApiFeatureConfiguration = (CloneableFoundationApiModuleConfiguration) newConfiguration.FoundationApiFeature.Clone();
				// Each section is cloned, so validation and operation building work on a snapshot
				// and do not modify the caller's bundle.
				CloneableGeneralConfiguration generalConfiguration = (CloneableGeneralConfiguration) newConfiguration.General.Clone();
				CloneableUcmaAdaptorConfiguration ucmaAdaptorConfiguration = (CloneableUcmaAdaptorConfiguration) newConfiguration.UcmaAdaptor.Clone();
				CloneableMobileModuleConfiguration mobileChatFeatureConfiguration = (CloneableMobileModuleConfiguration) newConfiguration.MobileChatFeature.Clone();
				CloneableWebModuleConfiguration webClientFeatureConfiguration = (CloneableWebModuleConfiguration) newConfiguration.WebClientFeature.Clone();
				CloneableAddInsConfiguration addInsConfiguration = (CloneableAddInsConfiguration) newConfiguration.AddIns.Clone();
				CloneableCallRoutingConfiguration callRoutingConfiguration = (CloneableCallRoutingConfiguration) newConfiguration.CallRouting.Clone();
				CloneableGroupAliasesConfiguration groupAliasesConfiguration = (CloneableGroupAliasesConfiguration) newConfiguration.GroupAliases.Clone();

				ReadOnlyConfiguration newConfigurationReadOnly = new ReadOnlyConfiguration(foundationApiFeatureConfiguration,
					generalConfiguration,
					ucmaAdaptorConfiguration,
					mobileChatFeatureConfiguration,
					webClientFeatureConfiguration,
					addInsConfiguration,
					callRoutingConfiguration,
					groupAliasesConfiguration);

				// Validate the configuration.
				IConfigurationValidator configurationValidator = this.configurationValidatorPackageFactory.CreateConfigurationValidatorPackage(newConfigurationReadOnly).ConfigurationValidator;
				// The returned errors are enumerated several times below, by Any, by Count and
				// when handed to the ConfigurationUpdate.
				var configurationValidationErrors = configurationValidator.Validate(newConfigurationReadOnly);

				Queue<IManagementOperation> managementOperations;
				// For example, with two validation errors only save-only operations are built, so
				// the configuration can still be stored but no system changes are generated from
				// it.
				if (configurationValidationErrors.Any())
				{
					Logger.Verbose("Generating save-only management operations for configuration update as there were '{0}' validation errors.", configurationValidationErrors.Count());

					// A valid configuration cannot be generated so only save the configuration.
					managementOperations = this.managementOperationsBuilder.BuildSaveOnlyManagementOperations(newConfigurationReadOnly);
				}
				else
				{
					Logger.Verbose("Generating full management operations for configuration update as there were '{0}' validation errors.", configurationValidationErrors.Count());

					try
					{
						// Generate a list of management operations to be executed to bring the system into the desired
						// configuration state.
						managementOperations = this.managementOperationsBuilder.BuildManagementOperations(newConfigurationReadOnly, this.currentConfiguration);
					}
					catch (ManagementOperationException ex)
					{
						// The exception is logged and rethrown, and the finally block still
						// restores the initial state.
						Logger.Error($"Failed to generate full management operations for configuration update. See the exception for details.", ex);

						// An invalid configuration will fall here.
						throw;
					}
				}

				Logger.Verbose("Generating configuration update summary for '{0}' generated management operations.", managementOperations.Count);

				// The summary is built from the same queue that is returned, so it describes
				// exactly the operations that a commit would run.
				ConfigurationUpdateSummary configurationUpdateSummary = this.configurationUpdateSummaryBuilder.GetConfigurationUpdateSummary(managementOperations);
				// The update carries the current reference (null before the first save), the
				// uncloned caller bundle, the summary, the operations and the validation errors.
				// CommitConfigurationUpdate later clones NewConfiguration from it.
				return new ConfigurationUpdate(this.currentConfiguration, newConfiguration, configurationUpdateSummary, managementOperations, configurationValidationErrors);
			}
			finally
			{
				// Attempt to transition back to the initial state.
				if (!this.stateMachine.Transition(initialState))
				{
					// This also runs when cloning, validation or operation building throws, so a
					// failed inspection leaves the manager usable.
					Logger.Warn("Failed to transition to state '{0}' after configuration save. The current state is '{1}'.", initialState, this.stateMachine.State);
				}
			}
		}

		private void OnStateChanged(object sender, StateChangedEventArgs<ConfigurationManagerState> stateChangedEventArgs)
		{
			Logger.Info("The configuration state has changed from '{0}' to '{1}'.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.NewState);

			// Directly raise the state change event, giving the caller of the state transition the best possible
			// information about the state of the object in the state change event handler.
			EventUtilities.SafeRaise(this, ref this.StateChanged, stateChangedEventArgs);
		}

		private readonly IConfigurationLoader configurationLoader;
		private readonly IConfigurationUpdateSummaryBuilder configurationUpdateSummaryBuilder;
		private readonly IManagementOperationsBuilder managementOperationsBuilder;
		private readonly IManagementOperationsRunner managementOperationsRunner;
		private readonly IConfigurationNormalizer configurationNormalizer;
		private readonly IFirewallManager firewallManager;
		private readonly StateMachine<ConfigurationManagerState> stateMachine;
		private readonly IConfigurationValidatorPackageFactory configurationValidatorPackageFactory;

		/// <summary>
		/// Holds the last loaded or committed configuration used as the baseline for building
		/// operations. It stays null until a load finds existing configuration or a first commit
		/// succeeds.
		/// </summary>
		private ConfigurationBundle currentConfiguration;
	}
}
