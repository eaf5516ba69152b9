/*
 * Keeps the session's desktop groups in memory and hands them out as a one-shot delta. When the
 * session enters ProfileLoading, the list is filled from the stored preferences package. When it
 * enters LoggingOff, the session's event context is held until the saver has flushed. Synchronize
 * reloads group preferences through the connector, saves them as a new package and then replaces
 * the list. Every replacement goes through SetGroups, which re-arms the delta and raises
 * DeltaChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Desktop
{
	internal sealed class DesktopGroupsModel : IDesktopGroupsModel
	{
		#region Private Fields
		private readonly ISessionStateModel sessionStateModel;
		private readonly IConnector connector;
		private readonly IPreferencesPackageLoader<DesktopGroupsPackage> preferencesPackageLoader;
		private readonly IPreferencesSaver<DesktopGroupsPackage> preferencesPackageSaver;
		private readonly IList<DesktopGroup> desktopGroups;
		/// <summary>
		/// Set once FlushDelta has handed out the groups. SetGroups and RevertDelta clear it, so
		/// the next FlushDelta returns the whole list again.
		/// </summary>
		private bool deltaFlushed;
		#endregion

		#region Public Events
		public event EventHandler<EventArgs> DeltaChanged;
		#endregion

		#region IDesktopEntitiesModel Implementation
		public bool IsSynchronizing
		{
			get;
			private set;
		}
		#endregion

		#region Constructors
		public DesktopGroupsModel
		(
			ISessionStateModel sessionStateModel,
			IConnector connector, 
			IPreferencesPackageLoader<DesktopGroupsPackage> preferencesPackageLoader,
			IPreferencesSaver<DesktopGroupsPackage> preferencesPackageSaver
		)
		{
			AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");
			AssertionHelper.NotNull(connector, "connector");
			AssertionHelper.NotNull(preferencesPackageLoader, "preferencesPackageLoader");
			AssertionHelper.NotNull(preferencesPackageSaver, "preferencesPackageSaver");

			this.sessionStateModel = sessionStateModel;
			// Dispose removes this handler. The handler does the loading on ProfileLoading and the
			// flushing on LoggingOff.
			this.sessionStateModel.StateChanged += OnSessionStateChanged;

			this.connector = connector;
			this.preferencesPackageLoader = preferencesPackageLoader;
			this.preferencesPackageSaver = preferencesPackageSaver;
			desktopGroups = new List<DesktopGroup>();
		}
		#endregion

		#region IDisposable Implementation
		public void Dispose()
		{
			sessionStateModel.StateChanged -= OnSessionStateChanged;
		}
		#endregion

		#region IDesktopGroupsModel Implementation
		/// <summary>
		/// Returns all groups once per change and an empty sequence after that. For example, after
		/// three groups are loaded, the first call returns three, the second returns none, and
		/// after RevertDelta the next call returns three again.
		/// </summary>
		public IEnumerable<DesktopGroup> FlushDelta()
		{
			if (deltaFlushed)
			{
				return Enumerable.Empty<DesktopGroup>();
			}

			deltaFlushed = true;
			// A copy is returned so that a later Clear and Add in SetGroups do not alter what the
			// caller already holds.
			return desktopGroups.ToList();
		}

		public IEnumerable<DesktopGroup> GetGroups()
		{
			return desktopGroups.ToList();
		}

		public void RevertDelta()
		{
			deltaFlushed = false;
		}

		/// <summary>
		/// Because this is async void, callers cannot await it or catch its exceptions.
		/// IsSynchronizing is the only guard against overlapping runs.
		/// </summary>
		public async void Synchronize()
		{
			if (IsSynchronizing)
			{
				Logger.Verbose("Ignoring request to synchronize desktop groups as a synchronization is already in progress.");
				return;
			}

			Logger.Verbose("Performing synchronization of desktop groups by setting the model as synchronizing, loading groups and saving the preferences package.");
			IsSynchronizing = true;
			DesktopGroupsPackage groupsPackage;
			try
			{
				var groupPreferences = await connector.LoadGroupPreferencesAsync(false);

				// This local shadows the field. A null result from the connector produces an empty
				// package, so the saved package and the model both end up with no groups.
				var desktopGroups = new List<DesktopGroup>();
				if (groupPreferences != null)
				{
					desktopGroups = ExtractDesktopGroupsFromGroupPreferences(groupPreferences).ToList();
				}

				groupsPackage = new DesktopGroupsPackage(desktopGroups);

				Logger.Verbose("Handling completion of synchronization of desktop groups by setting the model as not synchronizing.");
				// The package is scheduled and then flushed before the in-memory list changes, so
				// DeltaChanged fires only after the save has completed.
				preferencesPackageSaver.SchedulePreferencesSave(groupsPackage);
				await preferencesPackageSaver.FlushAsync();
			}
			finally
			{
				// Cleared before SetGroups raises DeltaChanged, so a handler may start another
				// synchronization; cleared too when loading or saving threw, so later requests are
				// not ignored.
				IsSynchronizing = false;
			}

			// This is reached only when loading and saving did not throw. On failure the existing
			// groups stay in place and DeltaChanged is not raised.
			SetGroups(groupsPackage.DesktopGroups);
		}
		#endregion

		#region Private Static Methods
		/// <summary>
		/// Maps each preference to its Id plus the Name of its first NameMetadata. For example,
		/// metadata holding names "A" then "B" gives "A", and a preference with no NameMetadata
		/// gets an empty name.
		/// </summary>
		private static IEnumerable<DesktopGroup> ExtractDesktopGroupsFromGroupPreferences(IEnumerable<IGroupPreference> groupPreferences)
		{
			var desktopGroups = new List<DesktopGroup>();
			foreach (var groupPreference in groupPreferences)
			{
				var groupName = groupPreference.Metadata
					.OfType<NameMetadata>()
					.Select(metadata => metadata.Name)
					.FirstOrDefault() ?? String.Empty;

				desktopGroups.Add(new DesktopGroup(groupPreference.Id, groupName));
			}

			return desktopGroups;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Replaces the contents of the existing list instead of assigning a new one, because the
		/// field is readonly. It then re-arms FlushDelta and notifies listeners, even when the new
		/// set is empty.
		/// </summary>
		private void SetGroups(IEnumerable<DesktopGroup> groups)
		{
			AssertionHelper.NotNull(groups, "groups");

			// Count() enumerates the groups once for the log, and the loop below enumerates them a
			// second time.
			Logger.Verbose("Updating the desktop groups model by clearing the model and adding '{0}' groups to the profile.", groups.Count());
			desktopGroups.Clear();
			foreach (var desktopGroup in groups)
			{
				desktopGroups.Add(desktopGroup);
			}

			deltaFlushed = false;
			EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
		}

		/// <summary>
		/// Only ProfileLoading and LoggingOff need work here; every other transition is only
		/// logged.
		/// </summary>
		private async void OnSessionStateChanged(object sender, StateChangedEventArgs<UserServicesSessionState> stateChangedEventArgs)
		{
			if ((stateChangedEventArgs.NewState != UserServicesSessionState.ProfileLoading) &&
				(stateChangedEventArgs.NewState != UserServicesSessionState.LoggingOff))
			{
				Logger.Verbose(
					"Handling state change from '{0}' to '{1}' for session '{2}' by taking no action as the transition does not represent a desktop entities-dependent transition.",
					stateChangedEventArgs.PreviousState,
					stateChangedEventArgs.NewState,
					sessionStateModel.SessionId);
				return;
			}

			Logger.Verbose(
				"Handling state change from '{0}' to '{1}' for session '{2}' by deferring event context and {3}",
				stateChangedEventArgs.PreviousState,
				stateChangedEventArgs.NewState,
				sessionStateModel.SessionId,
				stateChangedEventArgs.NewState == UserServicesSessionState.ProfileLoading ? "loading desktop groups." : "flushing the preferences package.");

			// As there is complicated logic associated with whether and how the contact 
			// list is cached, we'll act on the asynchronous event context provided with the 
			// event rather than subscribing ourselves (which is otherwise the ideal 
			// approach).  In the case of logging off, subscribing would defer the changing 
			// of the session state, therefore permitting saving of the preferences weither 
			// the event context was deferred or not.
			var eventContext = stateChangedEventArgs.NewState == UserServicesSessionState.ProfileLoading
				? ((SessionLogOnMetadataBundle)stateChangedEventArgs.Metadata).EventContext
				: (IAsynchronousableEventContext)stateChangedEventArgs.Metadata;

			// WaitFor receives a task that stays incomplete until the finally block sets its
			// result, which keeps the session's event context deferred for the whole load or
			// flush.
			var completionSource = new System.Threading.Tasks.TaskCompletionSource<object>();
			eventContext.WaitFor(completionSource.Task);

			try
			{
				if (stateChangedEventArgs.NewState == UserServicesSessionState.ProfileLoading)
				{
					await InitializeAsync();
				}
				else
				{
					await preferencesPackageSaver.FlushAsync();
				}

				Logger.Verbose(
					"Handling completion of {0} for session '{1}' by declaring session state event context deferral complete.",
					stateChangedEventArgs.NewState == UserServicesSessionState.ProfileLoading ? "loading of desktop groups" : "flushing the preferences package",
					sessionStateModel.SessionId);
			}
			finally
			{
				// Releases the deferral once loading or flushing has ended, even if it threw.
				completionSource.SetResult(default(object));
			}
		}

		/// <summary>
		/// A missing package still goes through SetGroups with an empty list, so listeners get
		/// DeltaChanged on every profile load.
		/// </summary>
		private async System.Threading.Tasks.Task InitializeAsync()
		{
			Logger.Verbose("Initializing desktop groups by loading preferences package.");
			var preferencesPackage = await preferencesPackageLoader.LoadPackageAsync();

			if (preferencesPackage == null)
			{
				Logger.Verbose("Skipping setting of desktop groups as no desktop group exists.");
				SetGroups(new List<DesktopGroup>());
			}
			else
			{
				Logger.Verbose(
					"Handling completion of loading of '{0}' desktop group preferences by loading into profile.",
					preferencesPackage.DesktopGroups.Count());

				SetGroups(preferencesPackage.DesktopGroups);
			}
		}
		#endregion
	}
}
