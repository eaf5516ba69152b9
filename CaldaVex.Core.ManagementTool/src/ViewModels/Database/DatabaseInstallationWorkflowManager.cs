using CaldaVex.Core.ManagementTool.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Database;
using CaldaVex.Core.Host.Data.Database.Management;
using CaldaVex.Core.ManagementTool.Infrastructure;
using SimpleImpersonation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
	/// <summary>
	/// Manages the installation of a database.
	/// </summary>
	internal sealed class DatabaseInstallationWorkflowManager : IDatabaseInstallationWorkflowManager
	{
		#region Private Static Fields

		/// <summary>
		/// The factory to use for creating <see cref="StateMachine"/> instances.
		/// </summary>
		private static readonly StateMachineFactory<DatabaseInstallationWorkflowManagerState> StateMachineFactory;

		/// <summary>
		/// Map that qualifies if a state can transition back to another state.
		/// </summary>
		private static readonly IDictionary<DatabaseInstallationWorkflowManagerState, DatabaseInstallationWorkflowManagerState> BackStateByState = new Dictionary<DatabaseInstallationWorkflowManagerState, DatabaseInstallationWorkflowManagerState>
		{
			{ DatabaseInstallationWorkflowManagerState.Valid, DatabaseInstallationWorkflowManagerState.Initial },
			{ DatabaseInstallationWorkflowManagerState.UpdateRequired, DatabaseInstallationWorkflowManagerState.Initial },
			{ DatabaseInstallationWorkflowManagerState.InstallRequired, DatabaseInstallationWorkflowManagerState.Initial }
		};

		#endregion

		#region Private Fields

		/// <summary>
		/// State machine tracking the workflow state.
		/// </summary>
		private readonly StateMachine<DatabaseInstallationWorkflowManagerState> stateMachine;

		/// <summary>
		/// The message display to use with this instance.
		/// </summary>
		private readonly IMessageDisplayService messageDisplayService;

		/// <summary>
		/// The scheduler for running background operations.
		/// </summary>
		private readonly ISchedulerService schedulerService;

		/// <summary>
		/// The database installer to use with this installer.
		/// </summary>
		private readonly IDatabaseInstaller databaseInstaller;

		/// <summary>
		/// The database verifier to use with this installer.
		/// </summary>
		private readonly IDatabaseVerifier databaseVerifier;

		/// <summary>
		/// The connection string helper to use for overriding database credentials.
		/// </summary>
		private readonly IConnectionStringHelper connectionStringHelper;

		/// <summary>
		/// The impersonation helper to use for impersonated operations.
		/// </summary>
		private readonly IImpersonationHelper impersonationHelper;

		/// <summary>
		///  The current connection information used for the inspecting, install and update operations.
		/// </summary>
		private string currentConnectionString;

		#endregion

		#region Construction

		/// <summary>
		/// Initialise the static instance of this class.
		/// </summary>
		static DatabaseInstallationWorkflowManager()
		{
			// Each machine created by this factory starts in Initial.
			StateMachineFactory = new StateMachineFactory<DatabaseInstallationWorkflowManagerState>(DatabaseInstallationWorkflowManagerState.Initial);

			// Every state may move to Disposed, and Disposed has no outgoing transitions, so
			// disposal is final.
			StateMachineFactory
				.When(DatabaseInstallationWorkflowManagerState.Initial)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Inspecting)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Disposed);

			// Inspecting may return to Initial when verification fails or the result type is not
			// recognised.
			StateMachineFactory
				.When(DatabaseInstallationWorkflowManagerState.Inspecting)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Valid)
				.CanTransition(DatabaseInstallationWorkflowManagerState.UpdateRequired)
				.CanTransition(DatabaseInstallationWorkflowManagerState.InstallRequired)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Initial)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Disposed);

			StateMachineFactory
				.When(DatabaseInstallationWorkflowManagerState.Valid)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Initial)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Disposed);

			StateMachineFactory
				.When(DatabaseInstallationWorkflowManagerState.UpdateRequired)
				.CanTransition(DatabaseInstallationWorkflowManagerState.GeneratingUpdateScript)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Updating)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Initial)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Disposed);

			StateMachineFactory
				.When(DatabaseInstallationWorkflowManagerState.InstallRequired)
				.CanTransition(DatabaseInstallationWorkflowManagerState.GeneratingInstallScript)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Installing)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Initial)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Disposed);

			// A failed update returns to UpdateRequired so it can be retried. A successful one
			// goes to Valid.
			StateMachineFactory
				.When(DatabaseInstallationWorkflowManagerState.Updating)
				.CanTransition(DatabaseInstallationWorkflowManagerState.UpdateRequired)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Valid)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Disposed);

			// A failed install returns to InstallRequired so it can be retried. A successful one
			// goes to Valid.
			StateMachineFactory
				.When(DatabaseInstallationWorkflowManagerState.Installing)
				.CanTransition(DatabaseInstallationWorkflowManagerState.InstallRequired)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Valid)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Disposed);

			// Script generation changes nothing in the database, so it can only return to the
			// state it started from.
			StateMachineFactory
				.When(DatabaseInstallationWorkflowManagerState.GeneratingInstallScript)
				.CanTransition(DatabaseInstallationWorkflowManagerState.InstallRequired)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Disposed);

			StateMachineFactory
				.When(DatabaseInstallationWorkflowManagerState.GeneratingUpdateScript)
				.CanTransition(DatabaseInstallationWorkflowManagerState.UpdateRequired)
				.CanTransition(DatabaseInstallationWorkflowManagerState.Disposed);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="databaseVerifier">The database verifier to use with this instance.</param>
		/// <param name="databaseInstaller">The database installer to use with this instance.</param>
		/// <param name="schedulerService">The scheduler to use with this instance.</param>
		/// <param name="connectionStringHelper">The connection string helper to use with this instance.</param>
		/// <param name="messageDisplayService">The message display service to use with this instance.</param>
		/// <param name="impersonationHelper">The impersonation helper to use with this instance.</param>
		public DatabaseInstallationWorkflowManager(IDatabaseVerifier databaseVerifier, IDatabaseInstaller databaseInstaller, ISchedulerService schedulerService, IConnectionStringHelper connectionStringHelper, IMessageDisplayService messageDisplayService, IImpersonationHelper impersonationHelper)
		{
			AssertionHelper.NotNull(databaseVerifier, "databaseVerifier");
			AssertionHelper.NotNull(databaseInstaller, "databaseInstaller");
			AssertionHelper.NotNull(schedulerService, "schedulerService");
			AssertionHelper.NotNull(connectionStringHelper, "connectionStringHelper");
			AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");
			AssertionHelper.NotNull(impersonationHelper, "impersonationHelper");

			this.databaseVerifier = databaseVerifier;
			this.databaseInstaller = databaseInstaller;
			this.schedulerService = schedulerService;
			this.connectionStringHelper = connectionStringHelper;
			this.messageDisplayService = messageDisplayService;
			this.impersonationHelper = impersonationHelper;

			// Each instance gets its own machine from the shared static table of allowed
			// transitions.
			stateMachine = StateMachineFactory.CreateStateMachine();
			// State changes of the inner machine are translated into workflow states and raised
			// again as this instance's StateChanged.
			stateMachine.StateChanged += OnStateChanged;
		}

		#endregion

		#region IDatabaseInstallationWorkflowManager Members

		/// <summary>
		/// Qualifies if the database credentials should be overridden for any database operations.
		/// </summary>
		public bool OverrideCredentials { get; set; }

		/// <summary>
		/// The user name to use to overriding database credentials, or an empty string if it has not been supplied.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// The password to use to overriding database credentials, or an empty string if it has not been supplied.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Gets or sets the selected authentication method for connecting to the database server.
		/// </summary>
		public DatabaseAuthenticationMethod SelectedAuthenticationMethod { get; set; }

		/// <summary>
		/// Gets the current workflow state.
		/// </summary>
		public DatabaseInstallationWorkflowState State
		{
			get
			{
				DatabaseInstallationWorkflowManagerState managerState = stateMachine.State;

				// This check is needed before mapping, because the mapping switch has no case for
				// Disposed and would otherwise throw ArgumentException instead of
				// ObjectDisposedException.
				if (managerState == DatabaseInstallationWorkflowManagerState.Disposed)
				{
					throw new ObjectDisposedException("Database Installation Workflow Manager", "Cannot determine workflow state as this instance is disposed.");
				}

				return GetWorkflowStateFromManagerState(managerState);
			}
		}

		/// <summary>
		/// Gets the descriptions of the required installation operations to be performed when <see cref="State"/> is <see cref="DatabaseInstallationWorkflowState.InstallRequired"/> or <see cref="DatabaseInstallationWorkflowState.UpdateRequired"/>.
		/// </summary>
		public IEnumerable<IDatabaseInstallationOperationDescription> RequiredInstallationOperations { get; private set; }

		/// <summary>
		/// Event raised when the state changes.
		/// <para>
		/// Raised once when the <see cref="State"/> changes.
		/// The event is raised with the state prior to the transition as well as the new state. 
		/// The sender is this instance.
		/// </para>
		/// </summary>
		public event EventHandler<StateChangedEventArgs<DatabaseInstallationWorkflowState>> StateChanged;

		/// <summary>
		/// Dispose of this instance.
		/// </summary>
		public void Dispose()
		{
			// Transition returns false when the machine is already Disposed, because Disposed
			// allows no further transitions. A second Dispose call therefore returns here and does
			// not try to unsubscribe twice. The handler is still attached while the Disposed
			// change is raised, and OnStateChanged deliberately ignores that change.
			bool transitioned = stateMachine.Transition(DatabaseInstallationWorkflowManagerState.Disposed);

			if (!transitioned) return;

			stateMachine.StateChanged -= OnStateChanged;
		}

		/// <summary>
		/// Inspects the installation state of the database with the specified connection string.
		/// <para>
		/// The state of this instance is reset and the operation runs out-of-band.
		/// </para>
		/// </summary>
		/// <param name="connectionString">The database connection string to test.</param>
		/// <exception cref="ObjectDisposedException"> Thrown if this instance has been disposed.</exception>
		/// <exception cref="ArgumentNullException"> Thrown if <paramref name="connectionString"/> is <c>null</c>.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the inspection request is not allowed in the state machine's current state.</exception>
		public void Inspect(string connectionString)
		{
			// An empty connection string is rejected as well as null.
			AssertionHelper.NotNullOrEmpty(connectionString, "connectionString");
			AssertNotDisposed("inspect database");

			// Copy the credential settings once so the validation below works on a single set of
			// values, even if the bound properties change while the call runs.
			bool overrideCredentials = OverrideCredentials;
			string userName = UserName;
			string password = Password;

			// When validation fails, the user has already been shown an error, and the call
			// returns without changing state or throwing.
			if (!AssertCredentialsOverridingConfigurationValidityAndPrompt(overrideCredentials, userName, password))
			{
				Logger.Verbose("Abandoning operation to inspect database as the overridden credentials configuration failed validation.");
				return;
			}

			// The clear action is passed to the transition itself rather than run separately. This
			// ties the emptying of RequiredInstallationOperations to the move into Inspecting, so
			// a rejected transition leaves the previous operations untouched.
			bool transitioned = stateMachine.Transition(
				DatabaseInstallationWorkflowManagerState.Inspecting,
				ClearRequiredInstallationOperations);

			if (!transitioned)
			{
				// The state machine refuses Inspecting from any busy state, such as Installing or
				// Inspecting, so a second inspection cannot start while one is running.
				throw new InvalidOperationException(string.Format("Cannot inspect database installation state as the current state '{0}' does not allow inspecting a new database.", stateMachine.State));
			}

			// This is stored only after the transition into Inspecting succeeds. Update, Install
			// and both script generators reuse it later, so a rejected Inspect keeps the
			// connection string from the last accepted inspection.
			currentConnectionString = connectionString;

			// Without override, only the connection string is passed, and the operation uses
			// whatever credentials it already contains.
			DatabaseInstallationParameters installationParameters = overrideCredentials
				? new DatabaseInstallationParameters(connectionString, UserName, Password, SelectedAuthenticationMethod)
				: new DatabaseInstallationParameters(connectionString);

			Logger.Verbose("Inspecting database by scheduling background inspection with parameters '{0}'.", installationParameters);

			// The inspection runs through the scheduler, and the state stays Inspecting until
			// DoInspectDatabase moves it on. Callers must watch StateChanged for the result rather
			// than read State right after this returns.
			schedulerService.ScheduleAsync(
				state => DoInspectDatabase((DatabaseInstallationParameters)state),
				installationParameters);
		}

		/// <summary>
		/// Initiates the generation of an update script with the connection information from the last inspection.
		/// </summary>
		/// <exception cref="ObjectDisposedException"> Thrown if this instance has been disposed.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the generation of the update script is not allowed in the state machine's current state.</exception>
		public void GenerateUpdateScript()
		{
			AssertNotDisposed("generate update script");

			bool overrideCredentials = OverrideCredentials;
			string userName = UserName;
			string password = Password;

			if (!AssertCredentialsOverridingConfigurationValidityAndPrompt(overrideCredentials, userName, password))
			{
				Logger.Verbose("Abandoning operation to generate update database script as the overridden credentials configuration failed validation.");
				return;
			}

			// GeneratingUpdateScript is reachable only from UpdateRequired.
			bool transitioned = stateMachine.Transition(DatabaseInstallationWorkflowManagerState.GeneratingUpdateScript);

			if (!transitioned)
			{
				throw new InvalidOperationException(string.Format("Cannot generate the update script as the current state '{0}' does not allow the generation of the update script.", stateMachine.State));
			}

			DatabaseInstallationParameters installationParameters = overrideCredentials
				? new DatabaseInstallationParameters(currentConnectionString, UserName, Password, SelectedAuthenticationMethod)
				: new DatabaseInstallationParameters(currentConnectionString);

			Logger.Verbose("Generating update database script by scheduling background inspection with parameters '{0}'.", installationParameters);

			// The script is produced in the background. The state stays GeneratingUpdateScript
			// until DoGenerateUpdateScript returns it to UpdateRequired.
			schedulerService.ScheduleAsync(
			state => DoGenerateUpdateScript((DatabaseInstallationParameters)state),
			installationParameters);
		}

		/// <summary>
		/// Initiates the generation of an installation script with the connection information from the last inspection.
		/// </summary>
		/// <exception cref="ObjectDisposedException"> Thrown if this instance has been disposed.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the generation of the installation script is not allowed in the state machine's current state.</exception>
		public void GenerateInstallScript()
		{
			AssertNotDisposed("generate install script");

			bool overrideCredentials = OverrideCredentials;
			string userName = UserName;
			string password = Password;

			if (!AssertCredentialsOverridingConfigurationValidityAndPrompt(overrideCredentials, userName, password))
			{
				Logger.Verbose("Abandoning operation to generate install database script as the overridden credentials configuration failed validation.");
				return;
			}

			// GeneratingInstallScript is reachable only from InstallRequired.
			bool transitioned = stateMachine.Transition(DatabaseInstallationWorkflowManagerState.GeneratingInstallScript);

			if (!transitioned)
			{
				throw new InvalidOperationException(string.Format("Cannot generate the install script as the current state '{0}' does not allow the generation of the install script.", stateMachine.State));
			}

			DatabaseInstallationParameters installationParameters = overrideCredentials
				? new DatabaseInstallationParameters(currentConnectionString, UserName, Password, SelectedAuthenticationMethod)
				: new DatabaseInstallationParameters(currentConnectionString);

			Logger.Verbose("Generating install database script by scheduling background generation with parameters '{0}'.", installationParameters);

			// The script is produced in the background. The state stays GeneratingInstallScript
			// until DoGenerateInstallScript returns it to InstallRequired.
			schedulerService.ScheduleAsync(
			state => DoGenerateInstallScript((DatabaseInstallationParameters)state),
			installationParameters);
		}

		/// <summary>
		/// Initiates updating of the database with the connection information from the last inspection.
		/// </summary>
		/// <exception cref="ObjectDisposedException"> Thrown if this instance has been disposed.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the update database request is not allowed in the state machine's current state.</exception>
		public void Update()
		{
			AssertNotDisposed("update database");

			bool overrideCredentials = OverrideCredentials;
			string userName = UserName;
			string password = Password;

			if (!AssertCredentialsOverridingConfigurationValidityAndPrompt(overrideCredentials, userName, password))
			{
				Logger.Verbose("Abandoning operation to install database as the overridden credentials configuration failed validation.");
				return;
			}

			// Updating is reachable only from UpdateRequired, so Update needs a prior inspection
			// that found pending migrations.
			bool transitioned = stateMachine.Transition(DatabaseInstallationWorkflowManagerState.Updating);

			if (!transitioned)
			{
				throw new InvalidOperationException(string.Format("Cannot update database installation as the current state '{0}' does not allow updating a database.", stateMachine.State));
			}

			DatabaseInstallationParameters installationParameters = overrideCredentials
				? new DatabaseInstallationParameters(currentConnectionString, UserName, Password, SelectedAuthenticationMethod)
				: new DatabaseInstallationParameters(currentConnectionString);

			Logger.Verbose("Updating database by scheduling background update with parameters '{0}'.", installationParameters);

			schedulerService.ScheduleAsync(
				state => DoUpdateDatabase((DatabaseInstallationParameters)state),
				installationParameters);
		}

		/// <summary>
		/// Initiates installation of the database with the connection information from the last inspection.
		/// </summary>
		/// <exception cref="ObjectDisposedException"> Thrown if this instance has been disposed.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the install database request is not allowed in the state machine's current state.</exception>
		public void Install()
		{
			AssertNotDisposed("install database");

			bool overrideCredentials = OverrideCredentials;
			string userName = UserName;
			string password = Password;

			if (!AssertCredentialsOverridingConfigurationValidityAndPrompt(overrideCredentials, userName, password))
			{
				Logger.Verbose("Abandoning operation to install database as the overridden credentials configuration failed validation.");
				return;
			}

			// Installing is reachable only from InstallRequired, so Install needs a prior
			// inspection that reported a missing installation.
			bool transitioned = stateMachine.Transition(DatabaseInstallationWorkflowManagerState.Installing);

			if (!transitioned)
			{
				throw new InvalidOperationException(string.Format("Cannot install database as the current state '{0}' does not allow updating a database.", stateMachine.State));
			}

			DatabaseInstallationParameters installationParameters = overrideCredentials
				? new DatabaseInstallationParameters(currentConnectionString, UserName, Password, SelectedAuthenticationMethod)
				: new DatabaseInstallationParameters(currentConnectionString);

			Logger.Verbose("Installing database by scheduling background update with parameters '{0}'.", installationParameters);

			schedulerService.ScheduleAsync(
				state => DoInstallDatabase((DatabaseInstallationParameters)state),
				installationParameters);
		}

		/// <summary>
		/// Instructs the installer to go back one step in the installation state machine.
		/// </summary>
		/// <exception cref="InvalidOperationException">Thrown if this method if called whilst the state machine is in a state where it cannot revert back to a previous state.</exception>
		public void Back()
		{
			AssertNotDisposed("go back");

			DatabaseInstallationWorkflowManagerState currentState = stateMachine.State;

			// Only Valid, UpdateRequired and InstallRequired have a back state. Busy states such
			// as Inspecting, Installing and the script generators are rejected here rather than
			// interrupted.
			if (!BackStateByState.ContainsKey(currentState))
			{
				throw new InvalidOperationException(string.Format("Cannot step back in workflow in the current state '{0}'.", currentState));
			}

			Action stateChangeAction = null;

			// Only the required states carry operation descriptions. Valid already had them
			// cleared when it was entered, so it needs no action.
			switch (currentState)
			{
				case DatabaseInstallationWorkflowManagerState.UpdateRequired:
				case DatabaseInstallationWorkflowManagerState.InstallRequired:
					stateChangeAction = ClearRequiredInstallationOperations;
					break;
			}

			// Every back state is currently Initial, so going back always means starting again
			// with a fresh inspection.
			DatabaseInstallationWorkflowManagerState newState = BackStateByState[currentState];

			Logger.Verbose("Handling back request from state '{0}' by attempting to transition to state '{1}'.", currentState, newState);

			bool transitioned = stateMachine.Transition(newState, stateChangeAction);

			if (!transitioned)
			{
				throw new InvalidOperationException(string.Format("Could not transition state to '{0}' as part of going back as the current state '{1}' does not allow the transition.", newState, stateMachine.State));
			}
		}

		#endregion

		#region Private Static Operations

		/// <summary>
		/// Gets the workflow state that represents the specified state machine state.
		/// </summary>
		/// <param name="databaseInstallationWorkflowManagerState">The database installer state to get the workflow state for.</param>
		/// <returns>The represented workflow state.</returns>
		private static DatabaseInstallationWorkflowState GetWorkflowStateFromManagerState(DatabaseInstallationWorkflowManagerState databaseInstallationWorkflowManagerState)
		{
			switch (databaseInstallationWorkflowManagerState)
			{
				case DatabaseInstallationWorkflowManagerState.Initial:
					return DatabaseInstallationWorkflowState.Initial;
				case DatabaseInstallationWorkflowManagerState.Inspecting:
					return DatabaseInstallationWorkflowState.Inspecting;
				case DatabaseInstallationWorkflowManagerState.InstallRequired:
					return DatabaseInstallationWorkflowState.InstallRequired;
				case DatabaseInstallationWorkflowManagerState.Installing:
					return DatabaseInstallationWorkflowState.Installing;
				case DatabaseInstallationWorkflowManagerState.UpdateRequired:
					return DatabaseInstallationWorkflowState.UpdateRequired;
				case DatabaseInstallationWorkflowManagerState.Updating:
					return DatabaseInstallationWorkflowState.Updating;
				case DatabaseInstallationWorkflowManagerState.Valid:
					return DatabaseInstallationWorkflowState.Valid;
				case DatabaseInstallationWorkflowManagerState.GeneratingInstallScript:
					return DatabaseInstallationWorkflowState.GeneratingInstallScript;
				case DatabaseInstallationWorkflowManagerState.GeneratingUpdateScript:
					return DatabaseInstallationWorkflowState.GeneratingUpdateScript;
				default:
					throw new ArgumentException(string.Format("Cannot determine workflow state for unknown manager state '{0}'.", databaseInstallationWorkflowManagerState));
			}
		}
		#endregion

		#region Private Operations

		/// <summary>
		/// Performs the generation of the install script operation.
		/// </summary>
		/// <param name="installationParameters">The installation parameters required to perform the operation.</param>
		private void DoGenerateInstallScript(DatabaseInstallationParameters installationParameters)
		{
			AssertionHelper.NotNull(installationParameters, "installationParameters");

			try
			{
				string overridenConnectionString;

				if (installationParameters.OverrideCredentials && SelectedAuthenticationMethod == DatabaseAuthenticationMethod.Sql)
				{
					Logger.Verbose("Processing queued database install script creation operation by creating overridden connection string from parameters '{0}'.", installationParameters);

					overridenConnectionString = connectionStringHelper.OverrideCredentials(installationParameters.ConnectionString, installationParameters.UserName, installationParameters.Password);

					Logger.Verbose("Performing database installation script creation operation using generated overridden connection string.");
				}
				else
				{
					Logger.Verbose("Performing queued database update script creation operation using non-overridden connection string from parameters '{0}'.", installationParameters);

					overridenConnectionString = installationParameters.ConnectionString;
				}

				string script = databaseInstaller.CreateInstallScript(overridenConnectionString);

				// A null script is logged as length 0.
				Logger.Verbose("Handling generation of install script of length '{0}' by displaying info window.", script == null ? 0 : script.Length);

				// The generated script is shown to the user instead of being run against the
				// database.
				messageDisplayService.ShowInfo(TextResources.InstallDatabaseScriptGenerationPromptTitle, script);
			}
			catch (ArgumentException exception)
			{
				Logger.Error("Failed to create the install database script as the connection string is not valid. See the exception for details. The user will be notified and the database installation state will set to '{0}'.", exception, DatabaseInstallationWorkflowManagerState.InstallRequired);

				string messageBoxText = string.Format(TextResources.TestDatabaseInvalidConnectionStringErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.TestDatabaseErrorPromptTitle,
					messageBoxText);
			}
			finally
			{
				// This sits in finally, so the state returns to InstallRequired whether the script
				// was shown or the connection string was rejected. It also runs when some other
				// exception escapes, before that exception propagates.
				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.InstallRequired);
			}
		}

		/// <summary>
		/// Performs the generation of the update script operation.
		/// </summary>
		/// <param name="installationParameters">The installation parameters required to perform the operation.</param>
		private void DoGenerateUpdateScript(DatabaseInstallationParameters installationParameters)
		{
			AssertionHelper.NotNull(installationParameters, "installationParameters");

			try
			{
				string overridenConnectionString;

				if (installationParameters.OverrideCredentials && SelectedAuthenticationMethod == DatabaseAuthenticationMethod.Sql)
				{
					Logger.Verbose("Processing queued database update script creation operation by creating overridden connection string from parameters '{0}'.", installationParameters);

					overridenConnectionString = connectionStringHelper.OverrideCredentials(installationParameters.ConnectionString, installationParameters.UserName, installationParameters.Password);

					Logger.Verbose("Performing database update script creation operation using generated overridden connection string.");
				}
				else
				{
					Logger.Verbose("Performing queued database update script creation operation using non-overridden connection string from parameters '{0}'.", installationParameters);

					overridenConnectionString = installationParameters.ConnectionString;
				}

				string script = databaseInstaller.CreateUpdateScript(overridenConnectionString);

				Logger.Verbose("Handling generation of update script of length '{0}' by displaying info window.", script == null ? 0 : script.Length);

				messageDisplayService.ShowInfo(TextResources.UpdateDatabaseScriptGenerationPromptTitle, script);
			}
			catch (ArgumentException exception)
			{
				Logger.Error("Failed to create the update database script as the connection string is not valid. See the exception for details. The user will be notified and the database installation state will set to '{0}'.", exception, DatabaseInstallationWorkflowManagerState.UpdateRequired);

				string messageBoxText = string.Format(TextResources.TestDatabaseInvalidConnectionStringErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.TestDatabaseErrorPromptTitle,
					messageBoxText);
			}
			finally
			{
				// This sits in finally, so the state returns to UpdateRequired on success, on a
				// rejected connection string, and before any other exception propagates.
				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.UpdateRequired);
			}
		}

		/// <summary>
		/// Performs the install database operation.
		/// </summary>
		/// <param name="installationParameters">The installation parameters required to perform the installation.</param>
		private void DoInstallDatabase(DatabaseInstallationParameters installationParameters)
		{
			AssertionHelper.NotNull(installationParameters, "installationParameters");

			try
			{
				string connectionString = installationParameters.ConnectionString;
				bool runImpersonated = false;
				if (installationParameters.OverrideCredentials)
				{
					switch (SelectedAuthenticationMethod)
					{
						case DatabaseAuthenticationMethod.Sql:
							Logger.Verbose("Processing queued database installation operation by creating connection string from parameters '{0}'.", installationParameters);
							connectionString = connectionStringHelper.OverrideCredentials(installationParameters.ConnectionString, installationParameters.UserName, installationParameters.Password);
							break;
						case DatabaseAuthenticationMethod.Windows:
							// Integrated security authenticates with the Windows identity of the
							// running thread. The connection string is therefore only switched to
							// it here, and the work itself runs under impersonation of the
							// supplied user.
							connectionString = connectionStringHelper.AddIntegratedSecurity(connectionString);
							Logger.Verbose("Marking queued database installation operation to be run as impersonated user '{0}' with integrated authentication.", installationParameters.UserName);
							// With UserNameAndPassword the credentials go into the connection
							// string, and the operation runs as the current process user. Only the
							// integrated security path needs impersonation.
							runImpersonated = true;
							break;
					}
				}

				if (runImpersonated)
				{
					Logger.Verbose("Performing queued database installation operation impersonating user '{0}' from parameters '{1}'.", installationParameters.UserName, installationParameters);
					// RunAsUser is generic over a return value, so object is used with a null
					// result to run the void InstallDatabase call.
					impersonationHelper.RunAsUser<object>(installationParameters.UserName, installationParameters.Password, () => 
					{
						databaseInstaller.InstallDatabase(connectionString);
						return null;
					});
				}
				else
				{
					Logger.Verbose("Performing queued database installation operation using connection string '{0}' from parameters '{0}'.", installationParameters);
					databaseInstaller.InstallDatabase(connectionString);
				}

				// The state reaches Valid only after InstallDatabase returns without throwing. If
				// the transition is refused, for example because the instance was disposed during
				// the install, this is only logged, since the database work has already completed.
				if (!stateMachine.Transition(DatabaseInstallationWorkflowManagerState.Valid, ClearRequiredInstallationOperations))
				{
					Logger.Warn("Failed to transition database installation state to '{0}' after successfully installing database as the current state '{1}' does not allow the transition.", DatabaseInstallationWorkflowManagerState.Valid, stateMachine.State);
				}
			}
			catch (ArgumentException exception)
			{
				Logger.Error("Failed to install the database as the connection string is not valid. See the exception for details. The database installation state will be transitioned to '{0}' and the user will be notified.", exception, DatabaseInstallationWorkflowManagerState.InstallRequired);

				// The state is restored before the error prompt is shown, so the workflow has
				// already left Installing and allows Install or Back again while the message is on
				// screen.
				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.InstallRequired);

				string messageBoxText = string.Format(TextResources.InstallDatabaseInvalidConnectionStringErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.InstallDatabaseErrorPromptTitle,
					messageBoxText);
			}
			catch (ImpersonationException exception)
			{
				Logger.Error("Failed to install the database as the specified credentials to run the operation were invalid. See the exception for details. The database installation state will be transitioned to '{0}' and the user will be notified.", exception, DatabaseInstallationWorkflowManagerState.InstallRequired);

				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.InstallRequired);

				string messageBoxText = string.Format(TextResources.InstallDatabaseOperationFailedErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.InstallDatabaseErrorPromptTitle,
					messageBoxText);
			}
			catch (DatabaseOperationException exception)
			{
				Logger.Error("Failed to install the database as the database operation failed. See the exception for details. The database installation state will be transitioned to '{0}' and the user will be notified.", exception, DatabaseInstallationWorkflowManagerState.InstallRequired);

				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.InstallRequired);

				string messageBoxText = string.Format(TextResources.InstallDatabaseOperationFailedErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.InstallDatabaseErrorPromptTitle,
					messageBoxText);
			}
		}

		/// <summary>
		/// Performs the update database operation.
		/// </summary>
		/// <param name="installationParameters">The installation parameters required to perform the update.</param>
		private void DoUpdateDatabase(DatabaseInstallationParameters installationParameters)
		{
			AssertionHelper.NotNull(installationParameters, "installationParameters");

			try
			{
				string connectionString = installationParameters.ConnectionString;
				bool runImpersonated = false;

				if (installationParameters.OverrideCredentials)
				{
					switch (SelectedAuthenticationMethod)
					{
						case DatabaseAuthenticationMethod.Sql:
							Logger.Verbose("Processing queued database update operation by creating connection string from parameters '{0}'.", installationParameters);
							connectionString = connectionStringHelper.OverrideCredentials(installationParameters.ConnectionString, installationParameters.UserName, installationParameters.Password);
							break;
						case DatabaseAuthenticationMethod.Windows:
							connectionString = connectionStringHelper.AddIntegratedSecurity(connectionString);
							Logger.Verbose("Marking queued database update operation to be run as impersonated user '{0}' with integrated authentication.", installationParameters.UserName);
							runImpersonated = true;
							break;
					}
				}

				if (runImpersonated)
				{
					Logger.Verbose("Performing queued database update operation impersonating user '{0}' from parameters '{1}'.", installationParameters.UserName, installationParameters);
					// As in the install path, object with a null result lets the void
					// UpdateDatabase call run through the generic RunAsUser.
					impersonationHelper.RunAsUser<object>(installationParameters.UserName, installationParameters.Password, () =>
					{
						databaseInstaller.UpdateDatabase(connectionString);
						return null;
					});
				}
				else
				{
					Logger.Verbose("Performing queued database update operation using connection string '{0}' from parameters '{0}'.", installationParameters);
					databaseInstaller.UpdateDatabase(connectionString);
				}

				// The state reaches Valid only after UpdateDatabase returns without throwing. A
				// refused transition, such as after disposal, is only logged.
				if (!stateMachine.Transition(DatabaseInstallationWorkflowManagerState.Valid, ClearRequiredInstallationOperations))
				{
					Logger.Warn("Failed to transition database update state to '{0}' after successfully updating database as the current state '{1}' does not allow the transition.", DatabaseInstallationWorkflowManagerState.Valid, stateMachine.State);
				}
			}
			catch (ArgumentException exception)
			{
				Logger.Error("Failed to update the database as the connection string is not valid. See the exception for details. The database installation state will be transitioned to '{0}' and the user will be notified.", exception, DatabaseInstallationWorkflowManagerState.UpdateRequired);

				// The state is restored before the error prompt, so the workflow has already left
				// Updating and allows another attempt or Back while the message is on screen.
				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.UpdateRequired);

				string messageBoxText = string.Format(TextResources.UpdateDatabaseInvalidConnectionStringErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.UpdateDatabaseErrorPromptTitle,
					messageBoxText);
			}
			catch (ImpersonationException exception)
			{
				Logger.Error("Failed to update the database as the specified credentials to run the operation were invalid. See the exception for details. The database installation state will be transitioned to '{0}' and the user will be notified.", exception, DatabaseInstallationWorkflowManagerState.UpdateRequired);

				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.UpdateRequired);

				string messageBoxText = string.Format(TextResources.UpdateDatabaseOperationFailedErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.UpdateDatabaseErrorPromptTitle,
					messageBoxText);
			}
			catch (DatabaseOperationException exception)
			{
				Logger.Error("Failed to update the database as the database operation failed. See the exception for details. The database installation state will be transitioned to '{0}' and the user will be notified.", exception, DatabaseInstallationWorkflowManagerState.UpdateRequired);

				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.UpdateRequired);

				string messageBoxText = string.Format(TextResources.UpdateDatabaseOperationFailedErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.UpdateDatabaseErrorPromptTitle,
					messageBoxText);
			}
		}

		/// <summary>
		/// Performs the inspection of the specified database connection.
		/// </summary>
		/// <param name="installationParameters">The installation parameters required to perform the inspection.</param>
		private void DoInspectDatabase(DatabaseInstallationParameters installationParameters)
		{
			AssertionHelper.NotNull(installationParameters, "installationParameters");

			try
			{
				string connectionString = installationParameters.ConnectionString;
				bool runImpersonated = false;
				if (installationParameters.OverrideCredentials)
				{
					switch (SelectedAuthenticationMethod)
					{
						case DatabaseAuthenticationMethod.Sql:
							Logger.Verbose("Processing queued database inspection operation by creating connection string from parameters '{0}'.", installationParameters);
							connectionString = connectionStringHelper.OverrideCredentials(installationParameters.ConnectionString, installationParameters.UserName, installationParameters.Password);
							break;
						case DatabaseAuthenticationMethod.Windows:
							connectionString = connectionStringHelper.AddIntegratedSecurity(connectionString);
							Logger.Verbose("Marking queued database inspection operation to be run as impersonated user '{0}' with integrated security.", installationParameters.UserName);
							runImpersonated = true;
							break;
					}
				}

				IDatabaseVerificationResult verificationResult;
				if (runImpersonated)
				{
					Logger.Verbose("Performing queued database inspection operation impersonating user '{0}' from parameters '{1}'.", installationParameters.UserName, installationParameters);
					// Verification must run inside RunAsUser, because the integrated-security
					// connection has to be opened while the other Windows user is impersonated.
					// UserName and Password here are that user's Windows logon credentials.
					verificationResult = impersonationHelper.RunAsUser(installationParameters.UserName, installationParameters.Password, () => databaseVerifier.VerifyConnection(connectionString));
				}
				else
				{
					Logger.Verbose("Performing queued database inspection operation using connection string '{0}' from parameters '{0}'.", installationParameters);
					verificationResult = databaseVerifier.VerifyConnection(connectionString);
				}

				// Each recognised result moves the workflow to one state and sets the descriptions
				// the user will be shown for it.
				switch (verificationResult)
				{
					case ValidDatabaseVerificationResult _:
						Logger.Verbose("Setting database installation state to '{0}' as the inspection result is valid.", DatabaseInstallationWorkflowManagerState.Valid);

						if (!stateMachine.Transition(DatabaseInstallationWorkflowManagerState.Valid, ClearRequiredInstallationOperations))
						{
							Logger.Warn("Could not set database installation state to '{0}' as the current state '{1}' does not allow the transition.", DatabaseInstallationWorkflowState.Valid, stateMachine.State);
						}
						break;
					case UpdateRequiredDatabaseVerificationResult updateRequiredVerificationResult:
						Logger.Verbose("Setting database installation state to '{0}' and required migration identities to '{1}' as the inspection result indicates an update is required.", DatabaseInstallationWorkflowManagerState.UpdateRequired, string.Join("','", updateRequiredVerificationResult.RequiredMigrationIdentifiers));

						// ToList fixes the descriptions once, so RequiredInstallationOperations
						// holds a stable list instead of rerunning the Select each time it is
						// enumerated.
						var migrationOperationDescriptions = updateRequiredVerificationResult.RequiredMigrationIdentifiers
							.Select(migrationId => new MigrateDatabaseSchemaOperationDescription(migrationId))
							.ToList();
						// RequiredInstallationOperations is set as part of the transition, so
						// listeners reacting to UpdateRequired can already read the migrations.
						if (!stateMachine.Transition(DatabaseInstallationWorkflowManagerState.UpdateRequired, () => RequiredInstallationOperations = migrationOperationDescriptions))
						{
							Logger.Warn("Could not set database installation state to '{0}' as the current state '{1}' does not allow the transition.", DatabaseInstallationWorkflowManagerState.UpdateRequired, stateMachine.State);
						}
						break;
					case CreateAndInstallRequiredDatabaseVerificationResult createAndInstallVerificationResult:
						Logger.Verbose("Setting database installation state to '{0}' as the inspection result indicates database creation and installation is required.", DatabaseInstallationWorkflowManagerState.InstallRequired);

						// The cast on the second argument gives the generic element type the
						// interface type. Without it the element type would be inferred from the
						// first, concrete description, and the result could not be assigned to
						// RequiredInstallationOperations.
						var databaseOperationDescriptions = EnumerableUtilities.CreateEnumerable(
							new CreateDatabaseOperationDescription(),
							(IDatabaseInstallationOperationDescription) new InstallDatabaseOperationDescription()
						);
						if (!stateMachine.Transition(DatabaseInstallationWorkflowManagerState.InstallRequired, () => RequiredInstallationOperations = databaseOperationDescriptions))
						{
							Logger.Warn("Could not set database installation state to '{0}' as the current state '{1}' does not allow the transition.", DatabaseInstallationWorkflowManagerState.InstallRequired, stateMachine.State);
						}
						break;
					case InstallRequiredDatabaseVerificationResult _:
						Logger.Verbose("Setting database installation state to '{0}' as the inspection result indicates an installation is required.", DatabaseInstallationWorkflowState.InstallRequired);

						// An existing database that only needs installing gets a single install
						// description, with no create step.
						if (!stateMachine.Transition(DatabaseInstallationWorkflowManagerState.InstallRequired, () => RequiredInstallationOperations = new InstallDatabaseOperationDescription().ToEnumerable()))
						{
							Logger.Info("Could not set database installation state to '{0}' as the current state '{1}' does not allow the transition.", DatabaseInstallationWorkflowManagerState.InstallRequired, stateMachine.State);
						}
						break;
					// An unrecognised result type returns to Initial with no prompt, so the user
					// only sees the state go back.
					default:
						Logger.Error("Could not determine database installation state as the database inspection result '{0}' is not recognized. The database installation state will set to '{1}'.", verificationResult, DatabaseInstallationWorkflowState.Initial);

						stateMachine.Transition(DatabaseInstallationWorkflowManagerState.Initial);
						break;
				}
			}
			catch (ArgumentException exception)
			{
				Logger.Error("Failed to inspect the database as the connection string is not valid. See the exception for details. The database installation state will set to '{0}' and the user will be notified.", exception, DatabaseInstallationWorkflowManagerState.Initial);

				// The state falls back to Initial rather than to a required state, because no
				// verification result exists to justify one. The user must inspect again.
				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.Initial);

				string messageBoxText = string.Format(TextResources.TestDatabaseInvalidConnectionStringErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.TestDatabaseErrorPromptTitle,
					messageBoxText);
			}
			catch (ImpersonationException exception)
			{
				Logger.Error("Failed to inspect the database as the specified credentials to run the operation were invalid. See the exception for details. The database installation state will be transitioned to '{0}' and the user will be notified.", exception, DatabaseInstallationWorkflowManagerState.Initial);

				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.Initial);

				string messageBoxText = string.Format(TextResources.TestDatabaseOperationFailedErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.TestDatabaseErrorPromptTitle,
					messageBoxText);
			}
			catch (DatabaseOperationException exception)
			{
				Logger.Error("Failed to inspect the database as a database operation failed. See the exception for details. The database installation state will set to '{0}' and the user will be notified.", exception, DatabaseInstallationWorkflowManagerState.Initial);

				stateMachine.Transition(DatabaseInstallationWorkflowManagerState.Initial);

				string messageBoxText = string.Format(TextResources.TestDatabaseOperationFailedErrorPromptTextTemplate, exception);
				messageDisplayService.ShowError(
					TextResources.TestDatabaseErrorPromptTitle,
					messageBoxText);
			}
		}

		/// <summary>
		/// Clears any requirement for required installation operations.
		/// </summary>
		private void ClearRequiredInstallationOperations()
		{
			// An empty sequence is used rather than null, so consumers can always enumerate the
			// property.
			RequiredInstallationOperations = Enumerable.Empty<IDatabaseInstallationOperationDescription>();
		}

		#endregion

		#region Event Handling

		/// <summary>
		/// Handles the state changed event of the internal state machine.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="stateChangedEventArgs">The state change arguments.</param>
		private void OnStateChanged(object sender, StateChangedEventArgs<DatabaseInstallationWorkflowManagerState> stateChangedEventArgs)
		{
			DatabaseInstallationWorkflowManagerState previousState = stateChangedEventArgs.PreviousState;
			DatabaseInstallationWorkflowManagerState newState = stateChangedEventArgs.NewState;
			object metadata = stateChangedEventArgs.Metadata;

			Logger.Verbose("Handling workflow manager state change from '{0}' to '{1}' by attempting to marshal state change as workflow state change.", previousState, newState);

			// Disposed has no workflow equivalent, and GetWorkflowStateFromManagerState would
			// throw for it. So the final change to Disposed is never forwarded to StateChanged
			// subscribers.
			if (newState == DatabaseInstallationWorkflowManagerState.Disposed)
			{
				Logger.Verbose("Abandoning handling workflow manager state change from '{0}' to '{1}' as the change does not represent a workflow state change.", previousState, newState);

				return;
			}

			Logger.Verbose("Handling workflow manager state change from '{0}' to '{1}' by propagating workflow state change.", previousState, newState);

			// Both states are mapped before raising, so subscribers only ever see workflow states
			// and never the internal Disposed state.
			DatabaseInstallationWorkflowState previousWorkflowState = GetWorkflowStateFromManagerState(previousState);
			DatabaseInstallationWorkflowState newWorkflowState = GetWorkflowStateFromManagerState(newState);

			Logger.Info("Database installation workflow state has changed from '{0}' to '{1}'.", previousWorkflowState, newWorkflowState);

			var updatedState = new StateChangedEventArgs<DatabaseInstallationWorkflowState>(previousWorkflowState, newWorkflowState, metadata);
			// The transition that triggers this may happen inside a scheduled background
			// operation, so subscribers can be called off the UI thread.
			EventUtilities.SafeRaise(this, ref StateChanged, updatedState);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Qualifies if the specified credentials configuration is valid for overriding. If it is not then the user will be shown an error prompt.
		/// </summary>
		/// <param name="overrideCredentials">Qualifies if credentials should be overridden (<c>true</c>), if not the credentials are valid.</param>
		/// <param name="userName">The user name to use for overriding credentials or <c>null</c> if they are not to be overridden.</param>
		/// <param name="password">The password to use for overriding credentials or <c>null</c> if they are not to be overridden.</param>
		/// <returns><c>True</c> if there are no reasons that the credentials configuration should not be used for overriding credentials.</returns>
		private bool AssertCredentialsOverridingConfigurationValidityAndPrompt(bool overrideCredentials, string userName, string password)
		{
			// Without override there are no credentials to check, so the operation may proceed.
			if (!overrideCredentials)
			{
				Logger.Verbose("Abandoning asserting that overridden credentials have been provided as overriding of credentials is not enabled.");
				return true;
			}

			// A missing user name or a missing password counts as incomplete, whether it is null
			// or empty, and the user is told before any state change.
			if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
			{
				Logger.Verbose("Handling failure of assertion that overridden credentials have been provided by showing error prompt.");

				messageDisplayService.ShowError(TextResources.DatabaseCredentialsRequiredPromptTitle, TextResources.DatabaseCredentialsRequiredPromptText);

				return false;
			}
			Logger.Verbose("Skipping showing overridden credentials error prompt as overridden credentials have been provided.");

			return true;
		}

		/// <summary>
		/// Asserts that this instances has not been disposed for the given operation. 
		/// </summary>
		/// <param name="operationDescription">The description of the operation to assert for (e.g. "inspect database" or "update database").</param>
		private void AssertNotDisposed(string operationDescription)
		{
			AssertionHelper.NotNull(operationDescription, "operationDescription");

			// This only inspects the current state. The transition each operation attempts
			// afterwards still decides whether that operation can start.
			if (stateMachine.State == DatabaseInstallationWorkflowManagerState.Disposed)
			{
				throw new ObjectDisposedException("Database Installation Workflow Manager", "Cannot " + operationDescription + " as this instance has been disposed.");
			}
		}
		#endregion
	}
}
