/*
 * Loads and saves a user's chat preferences through the underlying connector, and converts them
 * between the connector's preference records and the front-end tree of folder, group, contact and
 * filter nodes. Loading starts only the connector loads that the options ask for and awaits them
 * together. It then rebuilds the folder tree in a map keyed by folder id string, with "0" as the
 * root, and hangs each loaded item under its folder. Saving flattens the tree, compares each kind
 * of node with freshly loaded preferences, and runs the add, remove, mark-as-read and dock-save
 * calls concurrently. Results, failures and connector-side filter and group changes reach
 * listeners only as ChatEventAdded events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Filter;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
using FilterPreference = CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.FilterPreference;
using InvitationDisplayNameMetadata = CaldaVex.Core.Collaboration.Model.Invitations.DisplayNameMetadata;
using DisplayNameMetadata = CaldaVex.Core.Collaboration.Model.Preferences.DisplayNameMetadata;
using ChatType = CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType;
using ChatMatchCriteria = CaldaVex.Core.Collaboration.Model.Filters.ChatMatchCriteria;
using ContactMatchCriteria = CaldaVex.Core.Collaboration.Model.Filters.ContactMatchCriteria;
using FilterBroadcastEnabledMetadata = CaldaVex.Core.Collaboration.Model.Filters.FilterBroadcastEnabledMetadata;
using FilterDisabledMetadata = CaldaVex.Core.Collaboration.Model.Filters.FilterDisabledMetadata;
using FilterExpertModeMetadata = CaldaVex.Core.Collaboration.Model.Filters.FilterExpertModeMetadata;
using FilterMarkChatsAsReadMetadata = CaldaVex.Core.Collaboration.Model.Filters.FilterMarkChatsAsReadMetadata;
using FilterUserDefinedMetadata = CaldaVex.Core.Collaboration.Model.Filters.FilterUserDefinedMetadata;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    /// <summary>
    /// Helper class for loading and saving preferences for the Shim connector.
    /// </summary>
    internal sealed class ShimPreferencesHelper : IShimPreferencesHelper
    {
        #region Private Fields

        /// <summary>
        /// The underlying connector.
        /// </summary>
        private readonly IShimmableConnector connector;

        /// <summary>
        /// The Shim connector state.
        /// </summary>
        private readonly IShimConnectorState shimConnectorState;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="connector"><see cref="IShimmableConnector"/>. The connector.</param>
        /// <param name="shimConnectorState"><see cref="IShimConnectorState"/>. The Shim connector state.</param>
        public ShimPreferencesHelper(IShimmableConnector connector, IShimConnectorState shimConnectorState)
        {
            // Both dependencies are checked before any handler is attached, because
            // RegisterEventHandlers below subscribes to connector events straight away and every
            // later method reads these two fields.
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(shimConnectorState, nameof(shimConnectorState));

            this.connector = connector;
            this.shimConnectorState = shimConnectorState;

            // From here until Dispose, filter and group changes reported by the connector are
            // turned into ChatEventAdded events. Dispose detaches the same six instance-method
            // handlers, so the unsubscription matches these subscriptions exactly.
            RegisterEventHandlers();
        }

        #endregion

        #region Public Events

        /// <inheritdoc/>
        public event EventHandler<ChatEventEventArgs<ChatEvent>> ChatEventAdded;

        #endregion

        #region Interface Implementations

        #region ShimmableFrontEndConnector
        /// <inheritdoc/>
        public async void LoadPreferences(PreferencesLoadOptions loadOptions)
        {
            // This entry point returns nothing to its caller, so the outcome is reported only
            // through ChatEventAdded: a PreferencesEvent carrying the loaded bundle on success, or
            // an ErrorEvent with LoadPreferencesFailed. A null argument is checked here, before
            // LoadPreferencesAsync's own assertion runs, so that it also becomes an error event.
            if (loadOptions == null)
            {
                Logger.Error("Failed to load preferences because loadOptions argument was null.");
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.LoadPreferencesFailed)));
                return;
            }

            try
            {
                // With ConfigureAwait(false) the rest of this method, including the event raised
                // below, may run on a thread-pool thread rather than on the caller's context.
                // Listeners of ChatEventAdded therefore cannot assume which thread they are called
                // on.
                var preferencesBundle = await LoadPreferencesAsync(loadOptions).ConfigureAwait(false);

                Logger.Verbose("Completing preferences load operation by adding event with loaded preferences '{0}'.", preferencesBundle);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new PreferencesEvent(preferencesBundle)));
            }
            catch (PreferencesLoadException exception)
            {
                // Every load inside LoadPreferencesAsync goes through SafeLoadPreferencesAsync, so
                // a PreferencesLoadException that arrives here has a failure reason other than
                // InvalidData. Each of the five caught types is logged with the logged-on user id
                // and reported as the same LoadPreferencesFailed error. This method catches no
                // other exception types.
                Logger.Error("Failed to load preferences for '{0}'. See the exception for details. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.LoadPreferencesFailed)));
            }
            catch (NotSupportedException exception)
            {
                Logger.Error("Failed to load preferences for '{0}' because the operation is not supported. See the exception for details. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.LoadPreferencesFailed)));
            }
            catch (ObjectDisposedException exception)
            {
                Logger.Error("Failed to load preferences for '{0}' because the preferences manager has been disposed. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.LoadPreferencesFailed)));
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to load preferences for '{0}' because of an invalid operation. See the exception for details. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.LoadPreferencesFailed)));
            }
            catch (TimeoutException exception)
            {
                Logger.Error("Failed to load preferences for '{0}' because the operation timed out. See the exception for details. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.LoadPreferencesFailed)));
            }
        }

        /// <inheritdoc/>
        public async Task<PreferencesBundle> LoadPreferencesAsync(PreferencesLoadOptions preferencesLoadOptions)
        {
            // The map built below holds every known folder by its id string. It is seeded with the
            // expanded root node "0" before anything is loaded, so each later fallback to
            // folderIdDict["0"] finds a folder even when the dock was skipped or failed to load.
            AssertionHelper.NotNull(preferencesLoadOptions, nameof(preferencesLoadOptions));

            // Create helper dictionaries for folder structure construction
            var folderIdDict = new Dictionary<string, DynamicInternalNode>
            {
                { "0", new DynamicInternalNode("root", "0", true, new List<Node>()) }
            };

            // Load all dock and preferences related data.
            Task<IDockStructure> loadDockStructureTask = null;
            // Each task stays null when its section is not requested. Null entries are dropped
            // before the await, and every later read of .Result is guarded by the same option flag
            // that started the task, so no null task is ever read.
            Task<IEnumerable<IGroupPreference>> loadGroupPreferencesTask = null;
            Task<IEnumerable<IContactPreference>> loadContactPreferencesTask = null;
            Task<IEnumerable<IFilterPreference>> loadFilterPreferencesTask = null;
            Task<IEnumerable<GroupInvitation>> loadInvitationsTask = null;
            Task<IDictionary<string, string>> loadCustomPreferencesTask = null;

            // If the saved dock data is reported as invalid, an empty DockStructure is used
            // instead. In that case no folders are built, and every group, contact and filter
            // found later is placed directly under the root.
            if (preferencesLoadOptions.LoadDockStructure)
            {
                Logger.Verbose("Loading dock structure with force refresh flag '{0}' as the dock is required to be loaded.", preferencesLoadOptions.ForceRefresh);
                loadDockStructureTask = SafeLoadPreferencesAsync(
                    () => connector.LoadDockAsync(preferencesLoadOptions.ForceRefresh),
                    () => new DockStructure(Enumerable.Empty<IDockStructureFolderNode>(), Enumerable.Empty<IDockStructureGroup>(), Enumerable.Empty<IDockStructureFilter>(), Enumerable.Empty<IDockStructureContact>()),
                    "dock structure");
            }
            else
            {
                Logger.Verbose("Skipping loading dock structure as the dock is not required to be loaded.");
            }

            // Group preferences are also needed when only filters are requested. GetFilterNode
            // uses them to turn the group ids in a filter's chat criteria into group names.
            if (preferencesLoadOptions.LoadGroups || preferencesLoadOptions.LoadFilters)
            {
                Logger.Verbose("Loading group preferences with force refresh flag '{0}' as the groups are {1}required to be loaded and filters are{2} required to be loaded.", preferencesLoadOptions.ForceRefresh, preferencesLoadOptions.LoadGroups ? string.Empty : "not", preferencesLoadOptions.LoadFilters ? string.Empty : "not");
                loadGroupPreferencesTask = SafeLoadPreferencesAsync(
                    () => connector.LoadGroupPreferencesAsync(preferencesLoadOptions.ForceRefresh),
                    Enumerable.Empty<IGroupPreference>,
                    "groups");
            }
            else
            {
                Logger.Verbose("Skipping loading group preferences as neither groups nor filters are required to be loaded.");
            }

            // On InvalidData the contacts fall back to an empty sequence, so the tree simply gets
            // no user nodes. Any other load failure propagates through the await below.
            if (preferencesLoadOptions.LoadContacts)
            {
                Logger.Verbose("Loading contact preferences with force refresh flag '{0}' as contacts are required to be loaded.", preferencesLoadOptions.ForceRefresh);
                loadContactPreferencesTask = SafeLoadPreferencesAsync(
                    () => connector.LoadContactPreferencesAsync(preferencesLoadOptions.ForceRefresh),
                    Enumerable.Empty<IContactPreference>,
                    "contacts");
            }
            else
            {
                Logger.Verbose("Skipping loading contact preferences as contacts are not required to be loaded.");
            }

            if (preferencesLoadOptions.LoadFilters)
            {
                Logger.Verbose("Loading filter preferences with force refresh flag '{0}' as filters are required to be loaded.", preferencesLoadOptions.ForceRefresh);
                loadFilterPreferencesTask = SafeLoadPreferencesAsync(
                    () => connector.LoadFilterPreferencesAsync(preferencesLoadOptions.ForceRefresh),
                    Enumerable.Empty<IFilterPreference>,
                    "filters");
            }
            else
            {
                Logger.Verbose("Skipping loading filter preferences as filters are not required to be loaded.");
            }

            // LoadInvitationsAsync applies the same InvalidData fallback itself and already
            // converts each record into a GroupInvitation.
            if (preferencesLoadOptions.LoadInvitations)
            {
                Logger.Verbose("Loading invitation preferences with force refresh flag '{0}' as invitations are required to be loaded.", preferencesLoadOptions.ForceRefresh);
                loadInvitationsTask = LoadInvitationsAsync(preferencesLoadOptions.ForceRefresh);
            }
            else
            {
                Logger.Verbose("Skipping loading invitations as invitations are not required to be loaded.");
            }

            // CustomPreferences is enumerated without a null check, so the options object must
            // supply a collection, possibly empty. Only the requested keys are passed to the
            // connector, and on invalid data the result is an empty dictionary.
            if (preferencesLoadOptions.CustomPreferences.Any())
            {
                Logger.Verbose("Loading '{0}' custom preferences with force refresh flag '{1}' as the custom preference keys '{2}' are required to be loaded.", preferencesLoadOptions.CustomPreferences.Count(), preferencesLoadOptions.ForceRefresh, string.Join(", ", preferencesLoadOptions.CustomPreferences));
                loadCustomPreferencesTask = SafeLoadPreferencesAsync(
                    () => connector.LoadCustomPreferencesAsync(preferencesLoadOptions.CustomPreferences, preferencesLoadOptions.ForceRefresh),
                    () => new Dictionary<string, string>(),
                    "custom preferences");
            }
            else
            {
                Logger.Verbose("Skipping loading custom preferences as no custom prefeences are required to be loaded.");
            }

            // Task.WhenAll does not accept null elements, so the tasks that were not started are
            // filtered out first. For example, with only LoadContacts and LoadFilters set, three
            // tasks remain: groups (needed by the filters), contacts and filters.
            var tasks = new Task[] { loadDockStructureTask, loadGroupPreferencesTask, loadContactPreferencesTask, loadFilterPreferencesTask, loadInvitationsTask, loadCustomPreferencesTask }.CreateEnumerable().Where(t => t != null).ToList();

            Logger.Verbose("Awaiting loading of preferences on '{0}' pending tasks.", tasks.Count);
            // All requested loads run concurrently. If any of them faults, this await rethrows its
            // exception and nothing below runs. Otherwise every task has completed by the time its
            // .Result is read, so those reads do not block.
            await Task.WhenAll(tasks);

            // These lists start empty so that, when the dock is not loaded, the placement steps
            // below still run. With no dock entries to match, every item then falls back to the
            // root.
            var groups = new List<IDockStructureGroup>();
            var contacts = new List<IDockStructureContact>();
            var filters = new List<IDockStructureFilter>();

            List<IGroupPreference> groupPreferences;
            ICollection<GroupInvitation> invitations;
            IDictionary<string, string> customPreferences;

            // Folders must be built before anything else is placed, because groups, contacts and
            // filters look up their parent folder id in folderIdDict and fall back to the root
            // when it is missing.
            if (preferencesLoadOptions.LoadDockStructure)
            {
                var dockStructure = loadDockStructureTask.Result;

                groups = dockStructure.Groups.ToList();
                contacts = dockStructure.Contacts.ToList();
                filters = dockStructure.Filters.ToList();

                Logger.Verbose("Building folder structure of from loaded dock of '{0}' folders, '{1}' groups, '{2}' contacts and '{3}' filters.", dockStructure.Folders.Count(), groups.Count, contacts.Count, filters.Count);
                LoadFolders(dockStructure.Folders, folderIdDict);
            }
            else
            {
                Logger.Verbose("Skipping building dock folder structure as the dock is not required to be loaded.");
            }

            // groupPreferences stays an empty list when neither groups nor filters were requested.
            // LoadFiltersIntoFolders only receives it when filters were requested, and in that
            // case the group task was started too.
            groupPreferences = new List<IGroupPreference>();
            if (preferencesLoadOptions.LoadGroups || preferencesLoadOptions.LoadFilters)
            {
                groupPreferences = loadGroupPreferencesTask.Result.ToList();

                // When filters were requested but groups were not, the loaded group preferences
                // serve only for name lookups, and no group nodes are added to the tree.
                if (preferencesLoadOptions.LoadGroups)
                {
                    Logger.Verbose("Adding groups to dock structure structure of from '{0}' loaded group nodes and '{1}' loaded group preferences.", groups.Count, groupPreferences.Count);
                    LoadGroupsIntoFolders(groups, groupPreferences, folderIdDict);
                }
                else
                {
                    Logger.Verbose("Skipping adding groups to dock folder structure as the group preferences are not required to be loaded.");
                }
            }

            if (preferencesLoadOptions.LoadContacts)
            {
                var contactPreferences = loadContactPreferencesTask.Result.ToList();

                Logger.Verbose("Adding contacts to dock structure structure of from '{0}' loaded user nodes and '{1}' loaded contact preferences.", contacts.Count, contactPreferences.Count);
                LoadContactsIntoFolders(contacts, contactPreferences, folderIdDict);
            }
            else
            {
                Logger.Verbose("Skipping loading contacts to dock folder structure as the contact preferences are not required to be loaded.");
            }

            // The filter step is given the group preferences so that the group ids stored in a
            // filter's chat criteria can be shown as group names.
            if (preferencesLoadOptions.LoadFilters)
            {
                var filterPreferences = loadFilterPreferencesTask.Result.ToList();

                Logger.Verbose("Adding filters to dock structure structure of from '{0}' loaded filter nodes and '{1}' loaded filter preferences.", filters.Count, filterPreferences.Count);
                LoadFiltersIntoFolders(filters, filterPreferences, folderIdDict, groupPreferences);
            }
            else
            {
                Logger.Verbose("Skipping loading filters to dock folder structure as the filter preferences are not required to be loaded.");
            }

            // When invitations were not requested, the bundle receives null rather than an empty
            // collection. The log line below prints "0" in that case.
            invitations = null;
            if (preferencesLoadOptions.LoadInvitations)
            {
                invitations = loadInvitationsTask.Result.ToList();
            }

            // Custom preferences default to an empty dictionary, both when none were requested and
            // when the task produced null.
            customPreferences = loadCustomPreferencesTask?.Result ?? new Dictionary<string, string>();

            // Only the root's direct children are returned, not the root node itself. Nested
            // folders and their contents stay reachable through each folder's Children.
            var dockStructureChildren = folderIdDict["0"].Children.ToList();

            Logger.Verbose("Returning dock structure of '{0}' root siblings, '{1}' custom preferences and '{2}' invitations as completion step of preferences load.", dockStructureChildren.Count, invitations?.Count.ToString() ?? "0", customPreferences.Count);

            return new PreferencesBundle(dockStructureChildren, invitations, customPreferences);
        }

        /// <inheritdoc/>
        public async Task SavePreferencesAsync(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences)
        {
            // The stopwatch serves only the elapsed-time figure in the completion log message.
            var sw = Stopwatch.StartNew();
            try
            {
                // As in loading, each task stays null unless its input is present. All started
                // tasks run concurrently and are awaited together further down.
                Task saveCustomPreferencesTask = null;
                Task updateGroupPreferencesTask = null;
                Task updateUserPreferencesTask = null;
                Task updateFilterPreferencesTask = null;
                Task saveDockTask = null;
                Task updateInvitationsTask = null;

                // A null or empty custom-preference collection skips this step entirely. Keys
                // missing from the collection are not deleted by this method.
                if (customPreferences != null && customPreferences.Any())
                {
                    Logger.Verbose("Saving '{0}' custom preferences by delegating to underlying connector: '{1}'.", customPreferences.Count, string.Join(", ", customPreferences.Keys));
                    saveCustomPreferencesTask = connector.SaveCustomPreferencesAsync(customPreferences);
                }
                else
                {
                    Logger.Verbose(customPreferences == null
                        ? "Skipping saving custom preferences as no preferences were provided."
                        : "Skipping saving custom preferences as the provided collection is empty.");
                }

                // A null dock skips all four dock-related tasks. An empty but non-null dock still
                // runs them, and the update methods then remove every existing group, contact and
                // filter preference and save an empty dock.
                if (dock != null)
                {
                    Logger.Verbose("Saving dock of root length '{0}' by building dock structure.", dock.Count);
                    var flattenedDock = new FlattenedDock();
                    // The tree is flattened from the root "0" with a new id provider, so folder
                    // ids are issued afresh on each save. The ids the folder nodes carried when
                    // they were loaded are not reused.
                    FlattenDockStructure(dock, "0", new DockFolderIdProvider(1), flattenedDock);

                    Logger.Verbose("Updating group preferences with a flattened dock of '{0}' nodes.", flattenedDock.GroupNodesById.Count);
                    // Each of the three updates reloads the current preferences from the connector
                    // and compares them with the flattened nodes. They run concurrently with each
                    // other and with the dock save, so none of them may rely on another having
                    // finished.
                    updateGroupPreferencesTask = UpdateGroupPreferencesAsync(flattenedDock.GroupNodesById);

                    Logger.Verbose("Updating contact preferences with a flattened dock of '{0}' nodes.", flattenedDock.DockStructureContacts.Count);
                    updateUserPreferencesTask = UpdateContactPreferencesAsync(flattenedDock.UserNodesById);

                    Logger.Verbose("Updating filter preferences with a flattened dock of '{0}' nodes.", flattenedDock.DockStructureFilters.Count);
                    updateFilterPreferencesTask = UpdateFilterPreferencesAsync(flattenedDock.FilterNodesById, flattenedDock.GroupNodesById);

                    Logger.Verbose("Saving dock preferences with a flattened dock of '{0}' folders, '{1}' groups, '{2}' filters and '{3}' contacts.", flattenedDock.DockStructureFolderNodes.Count, flattenedDock.DockStructureGroups.Count, flattenedDock.DockStructureFilters.Count, flattenedDock.DockStructureContacts.Count);
                    // The dock save carries only ids and parent folder ids for each item, plus
                    // names for folders. Group names, read markers, contact names and filter
                    // settings travel through the update tasks above.
                    saveDockTask = connector.SaveDockAsync(new DockStructure(flattenedDock.DockStructureFolderNodes, flattenedDock.DockStructureGroups, flattenedDock.DockStructureFilters, flattenedDock.DockStructureContacts));
                }

                // Only the highest invite id among these invitations is sent on. A null or empty
                // collection skips the step, which also keeps Max in UpdateInvitationsAsync from
                // running on an empty sequence.
                if (invitations != null && invitations.Any())
                {
                    Logger.Verbose("Updating invitations with '{0}' read invitation preferences.", invitations.Count);

                    updateInvitationsTask = UpdateInvitationsAsync(invitations);
                }
                else
                {
                    Logger.Verbose(invitations == null
                        ? "Skipping saving invitations as no invitations were provided."
                        : "Skipping saving invitations as the provided collection is empty.");
                }

                var preferenceTasks = new[] { saveCustomPreferencesTask, updateGroupPreferencesTask, updateUserPreferencesTask, updateFilterPreferencesTask, saveDockTask, updateInvitationsTask }.CreateEnumerable()
                    .Where(t => t != null)
                    .ToList();

                Logger.Verbose("Awaiting saving of preferences on '{0}' pending tasks.", preferenceTasks.Count);
                // If any task faults, this await rethrows that task's exception, which the catch
                // blocks below map to an error event. Operations that already completed are not
                // undone by this method.
                await Task.WhenAll(preferenceTasks).ConfigureAwait(false);

                Logger.Verbose("Completing preferences save operation by adding preferences save event. Elapsed time is '{0}' ms.", sw.ElapsedMilliseconds);
                // The saved event is raised only when every started task has completed without an
                // exception.
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new PreferencesSavedEvent()));
            }
            catch (PreferencesLoadException exception)
            {
                // A PreferencesLoadException here comes from one of the update methods reloading
                // the existing preferences before comparing. The sizes of the inputs are attached
                // to the exception's Data, so the logged exception shows how large the failed save
                // was.
                if (dock != null)
                {
                    exception.Data.Add("dockSize", dock.Count);
                }
                if (invitations != null)
                {
                    exception.Data.Add("invitations", invitations.Count);
                }
                if (customPreferences != null)
                {
                    exception.Data.Add("customPreferences", customPreferences.Count);
                }
                Logger.Error("Could not save preferences for '{0}' as the existing preferences could not be loaded. See the exception for details.", exception, shimConnectorState.LoggedOnUserId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SavePreferencesFailed)));
            }
            catch (PreferencesSaveException exception)
            {
                if (dock != null)
                {
                    exception.Data.Add("dockSize", dock.Count);
                }
                if (invitations != null)
                {
                    exception.Data.Add("invitations", invitations.Count);
                }
                if (customPreferences != null)
                {
                    exception.Data.Add("customPreferences", customPreferences.Count);
                }
                // Conflict and MaybeConflict are logged only at verbose level and reported with
                // ErrorCode.OutOfDate, which lets listeners tell a clash with another endpoint
                // apart from other failures. Every other failure reason gets the plain
                // SavePreferencesFailed error.
                switch (exception.FailureReason)
                {
                    case PreferencesOperationFailureReason.Conflict:
                    case PreferencesOperationFailureReason.MaybeConflict:
                        Logger.Verbose("Could not save preferences for '{0}' as there was a preferences conflict with another endpoint. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SavePreferencesFailed, ErrorCode.OutOfDate)));
                        break;
                    default:
                        Logger.Error("Could not save preferences for '{0}'. See the exception for details. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SavePreferencesFailed)));
                        break;
                }
            }
            catch (ObjectDisposedException exception)
            {
                Logger.Error("Failed to save preferences for '{0}' because the underlying connector has been disposed. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SavePreferencesFailed)));
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to save preferences for '{0}' because the underlying connector is in an invalid state. See the exception for details. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SavePreferencesFailed)));
            }
            catch (NotSupportedException exception)
            {
                Logger.Error("Failed to save preferences for '{0}' because the operation is not supported by the chat system. See the exception for details. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SavePreferencesFailed)));
            }
            catch (TimeoutException exception)
            {
                Logger.Error("Failed to save preferences for '{0}' because the operation timed out. See the exception for details. Sending error event.", exception, shimConnectorState.LoggedOnUserId);
                // Of all the save failures, only a timeout carries ErrorCode.TimedOut.
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.SavePreferencesFailed, ErrorCode.TimedOut)));
            }
        }
        #endregion

        #region IDisposable Implementation
        /// <inheritdoc/>
        public void Dispose()
        {
            // Disposal only detaches the handlers attached by RegisterEventHandlers. The connector
            // and the state object are left as they are.
            this.connector.FilterAdded -= OnFilterAdded;
            this.connector.FilterRemoved -= OnFilterRemoved;
            this.connector.FilterUpdated -= OnFilterUpdated;
            this.connector.GroupAdded -= OnGroupAdded;
            this.connector.GroupRemoved -= OnGroupRemoved;
            this.connector.GroupMarkedAsRead -= OnGroupMarkedAsRead;
        }
        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true when the stored filter preference differs from the front-end node in
        /// anything compared here, so UpdateFilterPreferencesAsync rewrites it, and false when
        /// nothing differs. It checks contacts first, then chats, then text and metadata, and
        /// returns at the first difference it finds.
        /// </summary>
        private static bool CheckForUpdate(IFilterPreference filterPreference, FilterNode filterNode)
        {
            AssertionHelper.NotNull(filterPreference, nameof(filterPreference));
            AssertionHelper.NotNull(filterNode, nameof(filterNode));

            // A preference may hold several criteria. Only the first criteria of each type is
            // compared, which matches GetFilterNode reading only the first of each type.
            var preferenceMatchCriteria = filterPreference.FilterSettings.MatchCriteria;
            var nodeContactMatchCriteria = filterNode.ContactMatchCriteria;
            var preferenceContactMatchCriteria = preferenceMatchCriteria.OfType<ContactMatchCriteria>().FirstOrDefault();

            // Contact ids are compared as sets with ordinal, case-sensitive equality, so order and
            // repeats do not matter. ["a","b"] and ["b","a"] are equal, while ["a"] and ["A"]
            // differ. With a contact criteria present, the last clause also weighs
            // IncludeOwnMessages and MatchMode against the node's Me and Negative flags. That
            // clause is false whenever IncludeOwnMessages is false, MatchMode is Blacklist and Me
            // is false.
            ICollection<string> nodeContactIds = nodeContactMatchCriteria.Names ?? Array.Empty<string>();
            IEnumerable<string> preferenceContactIds = preferenceContactMatchCriteria?.ContactIds ?? Array.Empty<string>();
            if (preferenceContactIds.Any(cId => !nodeContactIds.Any(n => n.Equals(cId, StringComparison.Ordinal))) ||
                nodeContactIds.Any(n => !preferenceContactIds.Any(cId => cId.Equals(n, StringComparison.Ordinal))) ||
                preferenceContactMatchCriteria != null &&
                (!(!preferenceContactMatchCriteria.IncludeOwnMessages && preferenceContactMatchCriteria.MatchMode == MatchMode.Blacklist && !filterNode.ContactMatchCriteria.Me) &&
                 (preferenceContactMatchCriteria.IncludeOwnMessages || preferenceContactMatchCriteria.MatchMode != MatchMode.Blacklist || filterNode.ContactMatchCriteria.Negative ||
                  // ReSharper disable once RedundantBoolCompare
                  filterNode.ContactMatchCriteria.Negative == filterNode.ContactMatchCriteria.Me &&
                  preferenceContactMatchCriteria.MatchMode == MatchMode.Whitelist && preferenceContactMatchCriteria.IncludeOwnMessages == true)))
            {
                return true;
            }

            // The chat names on the node side are gathered across both chat types, skipping null
            // lists. The preference side uses the keys of ChatIdsByType. A missing preference chat
            // criteria counts as no ids with OnlyPrivate, OnlyGroup and MarkAsRead all false.
            var nodeChatMatchCriteria = filterNode.ChatMatchCriteria;
            var preferenceChatMatchCriteria = preferenceMatchCriteria.OfType<ChatMatchCriteria>().FirstOrDefault();

            List<string> nodeChatMatchIds = nodeChatMatchCriteria.ChatNamesByType?.Where(kv => kv.Value != null).SelectMany(kv => kv.Value).ToList() ?? new List<string>();
            List<string> preferenceChatMatchIds = preferenceChatMatchCriteria?.ChatIdsByType?.Select(kv => kv.Key).ToList() ?? new List<string>();
            bool preferenceChatMatchOnlyPrivate = preferenceChatMatchCriteria != null && preferenceChatMatchCriteria.OnlyPrivate;
            bool preferenceChatMatchOnlyGroup = preferenceChatMatchCriteria != null && preferenceChatMatchCriteria.OnlyGroup;
            bool preferenceChatMatchMarkAsRead = preferenceChatMatchCriteria != null && preferenceChatMatchCriteria.MarkAsRead;
            if (nodeChatMatchIds.Any(nId => !preferenceChatMatchIds.Any(pId => pId.Equals(nId, StringComparison.Ordinal))) ||
                preferenceChatMatchIds.Any(pId => !nodeChatMatchIds.Any(nId => nId.Equals(pId, StringComparison.Ordinal))) ||
                nodeChatMatchCriteria.OnlyPrivate != preferenceChatMatchOnlyPrivate || nodeChatMatchCriteria.OnlyGroup != preferenceChatMatchOnlyGroup ||
                nodeChatMatchCriteria.MarkAsRead != preferenceChatMatchMarkAsRead)
            {
                return true;
            }

            // The preference text is cut on single spaces, empty pieces are dropped, and each word
            // becomes a part carrying the case, whole-word and regex flags. "foo  bar" gives the
            // parts "foo" and "bar". An empty text gives one part with empty text, and a missing
            // criteria gives one default part.
            var preferenceTextMatchCriteria = preferenceMatchCriteria.OfType<TextToMatchCriteria>().FirstOrDefault();

            IEnumerable<TextMatchCriteriaTextPart> textMatchParts;
            if (preferenceTextMatchCriteria != null)
            {
                if (string.IsNullOrEmpty(preferenceTextMatchCriteria.TextToMatch))
                {
                    textMatchParts = new List<TextMatchCriteriaTextPart> { new TextMatchCriteriaTextPart(string.Empty, preferenceTextMatchCriteria.MatchCase, preferenceTextMatchCriteria.MatchWholeWords, preferenceTextMatchCriteria.IsRegex) };
                }
                else
                {
                    // This query is deferred, so it is evaluated again each time it is enumerated
                    // in the comparison below.
                    textMatchParts = preferenceTextMatchCriteria.TextToMatch.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(textToMatch => !string.IsNullOrEmpty(textToMatch.Trim())).Select(textToMatch => new TextMatchCriteriaTextPart(textToMatch, preferenceTextMatchCriteria.MatchCase, preferenceTextMatchCriteria.MatchWholeWords, preferenceTextMatchCriteria.IsRegex));
                }
            }
            else
            {
                textMatchParts = new List<TextMatchCriteriaTextPart> { new TextMatchCriteriaTextPart() };
            }

            // Missing metadata is read with the same defaults GetFilterNode uses: disabled false,
            // user-defined true, expert mode false and mark-chats-as-read false. On the node side,
            // match-all-words counts as true when any positive part is conjunctive.
            var preferenceMetadata = filterPreference.FilterSettings.Metadata.ToList();
            var disabledMetadata = preferenceMetadata.OfType<FilterDisabledMetadata>().FirstOrDefault();
            var userDefinedMetadata = preferenceMetadata.OfType<FilterUserDefinedMetadata>().FirstOrDefault();
            var expertModeMetadata = preferenceMetadata.OfType<FilterExpertModeMetadata>().FirstOrDefault();
            var markChatsAsReadMetadata = preferenceMetadata.OfType<FilterMarkChatsAsReadMetadata>().FirstOrDefault();
            var preferenceIsDisabled = disabledMetadata != null && disabledMetadata.IsDisabled;
            var preferenceIsUserDefined = userDefinedMetadata == null || userDefinedMetadata.IsUserDefined;
            var preferenceIsExpertMode = expertModeMetadata != null && expertModeMetadata.IsExpertMode;
            var preferenceMarkChatsAsRead = markChatsAsReadMetadata != null && markChatsAsReadMetadata.MarkChatsAsRead;
            var preferenceMatchAllWords = preferenceTextMatchCriteria != null && preferenceTextMatchCriteria.MatchAllWords;
            var nodeTextMatchAllWords = filterNode.TextMatchCriteria?.PositiveParts != null && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaConjunctivePart>().Any();

            // Names are compared ordinally, and the text parts are compared in both directions. A
            // conjunctive node part is rebuilt by prefixing each child's text with a space, so
            // children "a" and "b" give " a b". Any other part type matches only an empty
            // preference text. When the node has no positive parts, both text clauses are false.
            if (!filterPreference.DisplayName.Equals(filterNode.Name, StringComparison.Ordinal) || preferenceIsDisabled != filterNode.Disabled || preferenceIsUserDefined != filterNode.UserDefined ||
                preferenceIsExpertMode != filterNode.ExpertMode || preferenceMarkChatsAsRead != filterNode.MarkChatsAsRead || preferenceMatchAllWords != nodeTextMatchAllWords ||
                textMatchParts.Any(ptm => filterNode.TextMatchCriteria?.PositiveParts != null && !filterNode.TextMatchCriteria.PositiveParts.Any(ntm =>
                {
                    switch (ntm)
                    {
                        case TextMatchCriteriaTextPart ctp:
                            return ctp.Text.Equals(ptm.Text, StringComparison.Ordinal);
                        case TextMatchCriteriaConjunctivePart cjp:
                            return cjp.ChildParts.Aggregate(string.Empty, (current, part) => current + " " + part.Text).Equals(ptm.Text, StringComparison.Ordinal);
                        default:
                            return string.IsNullOrEmpty(ptm.Text);
                    }
                })) || filterNode.TextMatchCriteria?.PositiveParts != null && filterNode.TextMatchCriteria.PositiveParts.Any(ntm => !textMatchParts.Any(ptm =>
                {
                    switch (ntm)
                    {
                        case TextMatchCriteriaTextPart ctp:
                            return ctp.Text.Equals(ptm.Text, StringComparison.Ordinal);
                        case TextMatchCriteriaConjunctivePart cjp:
                            return cjp.ChildParts.Aggregate(string.Empty, (current, part) => current + " " + part.Text).Equals(ptm.Text, StringComparison.Ordinal);
                        default:
                            return string.IsNullOrEmpty(ptm.Text);
                    }
                })))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each filter preference becomes a FilterNode in the folder its dock entry names. Dock
        /// entries are matched by id ignoring case, and the first match wins. A filter without a
        /// dock entry, or whose parent folder is unknown, goes under the root. Dock entries without
        /// a preference add nothing.
        /// </summary>
        private static void LoadFiltersIntoFolders(IEnumerable<IDockStructureFilter> filters, IEnumerable<IFilterPreference> filterPreferences, IDictionary<string, DynamicInternalNode> folderIdDict, IEnumerable<IGroupPreference> groups)
        {
            AssertionHelper.NotNull(filters, nameof(filters));
            AssertionHelper.NotNull(filterPreferences, nameof(filterPreferences));
            AssertionHelper.NotNull(folderIdDict, nameof(folderIdDict));
            AssertionHelper.NotNull(groups, nameof(groups));

            foreach (var filterPreference in filterPreferences)
            {
                var preferenceFilter = filters.FirstOrDefault(fp => fp.Id.Equals(filterPreference.Id, StringComparison.OrdinalIgnoreCase));

                var filterNode = GetFilterNode(filterPreference, groups);

                if (preferenceFilter == null)
                {
                    folderIdDict["0"].Children.Add(filterNode);
                }
                else if (folderIdDict.ContainsKey(preferenceFilter.ParentFolderId))
                {
                    folderIdDict[preferenceFilter.ParentFolderId].Children.Add(filterNode);
                }
                else
                {
                    folderIdDict["0"].Children.Add(filterNode);
                }
            }
        }

        /// <summary>
        /// Builds the front-end node for one stored filter preference. The load path and both
        /// filter event handlers use it. For chats, OnlyGroup takes precedence over OnlyPrivate,
        /// which takes precedence over an explicit id list, so a preference with both flags set
        /// becomes a Group-only node and its ids are ignored.
        /// </summary>
        private static FilterNode GetFilterNode(IFilterPreference filterPreference, IEnumerable<IGroupPreference> groups)
        {
            var matchCriteria = filterPreference.FilterSettings.MatchCriteria.ToList();
            var metadata = filterPreference.FilterSettings.Metadata.ToList();

            var chatMatchCriteria = matchCriteria.OfType<ChatMatchCriteria>().FirstOrDefault();

            CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ChatMatchCriteria nodeChatMatchCriteria;
            if (chatMatchCriteria != null && chatMatchCriteria.OnlyGroup)
            {
                nodeChatMatchCriteria = new CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ChatMatchCriteria(ChatType.Group)
                {
                    MarkAsRead = chatMatchCriteria.MarkAsRead
                };
            }
            else if (chatMatchCriteria != null && chatMatchCriteria.OnlyPrivate)
            {
                nodeChatMatchCriteria = new CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ChatMatchCriteria(ChatType.Private)
                {
                    MarkAsRead = chatMatchCriteria.MarkAsRead
                };
            }
            else if (chatMatchCriteria?.ChatIdsByType != null && chatMatchCriteria.ChatIdsByType.Any())
            {
                // Each group-typed id is looked up ignoring case among the group preferences, and
                // the first NameMetadata name found is kept. Ids with no matching group or no name
                // are dropped. Private ids are copied as they are. For example, {"g1": Group,
                // "u7": Private} with g1 named "Team" gives Group ["Team"] and Private ["u7"].
                nodeChatMatchCriteria = new CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ChatMatchCriteria(new Dictionary<ChatType, List<string>>
                {
                    [ChatType.Group] = chatMatchCriteria.ChatIdsByType.Where(kv => kv.Value == Collaboration.Model.ChatType.Group).Select(kv => groups.Where(group => group.Id.Equals(kv.Key, StringComparison.OrdinalIgnoreCase)).SelectMany(group => group.Metadata).OfType<NameMetadata>().Select(nameMetadata => nameMetadata.Name).FirstOrDefault()).Where(groupName => !string.IsNullOrEmpty(groupName)).ToList(),
                    [ChatType.Private] = chatMatchCriteria.ChatIdsByType.Where(kv => kv.Value == Collaboration.Model.ChatType.Private).Select(kv => kv.Key).ToList()
                })
                {
                    MarkAsRead = chatMatchCriteria.MarkAsRead
                };
            }
            else
            {
                // The parameterless chat criteria is used when there is no chat criteria or its id
                // list is empty. MarkAsRead is copied from the preference only in the three
                // branches above.
                nodeChatMatchCriteria = new CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ChatMatchCriteria();
            }

            var contactMatchCriteria = matchCriteria.OfType<ContactMatchCriteria>().FirstOrDefault();

            CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ContactMatchCriteria nodeContactMatchCriteria;
            // When contact ids are present, they become the node's name list with the second flag
            // set to false. ContactIds is read without a null check, so a stored contact criteria
            // must supply a collection.
            if (contactMatchCriteria != null && contactMatchCriteria.ContactIds.Any())
            {
                nodeContactMatchCriteria = new CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ContactMatchCriteria(contactMatchCriteria.ContactIds.ToList(), false);
            }
            else if (contactMatchCriteria != null)
            {
                // With no contact ids, the own-messages settings become the two front-end flags.
                // IncludeOwnMessages=false with Blacklist gives (true, true).
                // IncludeOwnMessages=true with Whitelist gives (true, false). Any other pairing gives
                // (false, false).
                nodeContactMatchCriteria = new CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ContactMatchCriteria(!contactMatchCriteria.IncludeOwnMessages && contactMatchCriteria.MatchMode == MatchMode.Blacklist || contactMatchCriteria.IncludeOwnMessages && contactMatchCriteria.MatchMode == MatchMode.Whitelist, contactMatchCriteria.MatchMode == MatchMode.Blacklist && !contactMatchCriteria.IncludeOwnMessages);
            }
            else
            {
                nodeContactMatchCriteria = new CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ContactMatchCriteria();
            }

            var preferenceTextToMatchCriteria = matchCriteria.OfType<TextToMatchCriteria>().FirstOrDefault();

            CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.TextMatchCriteria nodeTextMatchCriteria = null;
            // The text is split the same way CheckForUpdate splits it, and only single-word text
            // parts are built. An empty or missing text leaves the node's TextMatchCriteria null.
            if (!string.IsNullOrEmpty(preferenceTextToMatchCriteria?.TextToMatch))
            {
                nodeTextMatchCriteria = new CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.TextMatchCriteria(preferenceTextToMatchCriteria.TextToMatch.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(s => !string.IsNullOrEmpty(s.Trim())).Select(s => new TextMatchCriteriaTextPart(s, preferenceTextToMatchCriteria.MatchCase, preferenceTextToMatchCriteria.MatchWholeWords, preferenceTextToMatchCriteria.IsRegex)).Cast<BaseTextMatchCriteriaPart>().ToList());
            }

            // These are the same metadata defaults that CheckForUpdate applies, so a preference
            // read back unchanged compares equal on these flags.
            var disabledMetadata = metadata.OfType<FilterDisabledMetadata>().FirstOrDefault();
            var userDefinedMetadata = metadata.OfType<FilterUserDefinedMetadata>().FirstOrDefault();
            var isDisabled = disabledMetadata != null && disabledMetadata.IsDisabled;
            var isUserDefined = userDefinedMetadata == null || userDefinedMetadata.IsUserDefined;
            var expertModeMetadata = metadata.OfType<FilterExpertModeMetadata>().FirstOrDefault();
            var markChatsAsReadMetadata = metadata.OfType<FilterMarkChatsAsReadMetadata>().FirstOrDefault();

            return new FilterNode
            {
                Name = filterPreference.DisplayName, 
                Id = filterPreference.Id, 
                Disabled = isDisabled, 
                UserDefined = isUserDefined, 
                ExpertMode = expertModeMetadata != null && expertModeMetadata.IsExpertMode, 
                MarkChatsAsRead = markChatsAsReadMetadata != null && markChatsAsReadMetadata.MarkChatsAsRead, 
                ChatMatchCriteria = nodeChatMatchCriteria, 
                ContactMatchCriteria = nodeContactMatchCriteria, 
                TextMatchCriteria = nodeTextMatchCriteria
            };
        }

        /// <summary>
        /// Only a load failure with reason InvalidData is replaced by the default value, so
        /// one damaged section does not fail the whole load. Any other failure is rethrown and
        /// reaches the catch blocks of LoadPreferences.
        /// </summary>
        private static async Task<T> SafeLoadPreferencesAsync<T>(Func<Task<T>> loadFunc, Func<T> defaultValueFunc, string description)
        {
            // loadFunc is a factory invoked inside the try, so an exception thrown synchronously
            // by the connector call is caught the same way as an asynchronous fault.
            // defaultValueFunc runs only on the InvalidData path, and description is used only in
            // the log message.
            AssertionHelper.NotNull(loadFunc, nameof(loadFunc));
            AssertionHelper.NotNull(defaultValueFunc, nameof(defaultValueFunc));
            AssertionHelper.NotNull(description, nameof(description));

            try
            {
                return await loadFunc();
            }
            catch (PreferencesLoadException e)
            {
                if (e.FailureReason == PreferencesOperationFailureReason.InvalidData)
                {
                    Logger.Error("Failed to load {0} preferences as a problem was encountered with the saved data. See the exception for details. A default value will instead be loaded.", e, description);
                    return defaultValueFunc();
                }

                throw;
            }
        }

        /// <summary>
        /// Only the id and the name go into the saved group record. The read marker is sent
        /// separately through MarkAsReadAsync in UpdateGroupPreferencesAsync.
        /// </summary>
        private static SaveableGroupPreference GetSaveableGroupPreference(GroupNode groupNode)
        {
            AssertionHelper.NotNull(groupNode, nameof(groupNode));

            return new SaveableGroupPreference(groupNode.Id, groupNode.Name);
        }

        /// <summary>
        /// Compares the group nodes with a fresh, non-forced load of the group preferences,
        /// matching ids without regard to case. It then adds the missing groups, removes the stale
        /// ones and moves read markers forward. The three connector calls run one after another,
        /// each awaited before the next.
        /// </summary>
        private async Task UpdateGroupPreferencesAsync(IDictionary<string, GroupNode> groupNodesById)
        {
            AssertionHelper.NotNull(groupNodesById, nameof(groupNodesById));

            var groupPreferences = await this.connector.LoadGroupPreferencesAsync(false);
            // ToDictionary requires the loaded preference ids to be unique ignoring case; it
            // throws ArgumentException otherwise.
            var groupPreferencesById = groupPreferences.ToDictionary(gp => gp.Id, gp => gp, StringComparer.OrdinalIgnoreCase);

            // Only nodes whose id has no preference are added. Groups that already exist are
            // changed only through the read marker below.
            var groupsToAdd = groupNodesById.Where(kvp => !groupPreferencesById.ContainsKey(kvp.Key)).Select(kvp => GetSaveableGroupPreference(kvp.Value)).ToList();
            if (groupsToAdd.Any())
            {
                Logger.Verbose("Adding '{0}' groups as part of updating group preferences with a total of '{1}' group nodes and '{2}' existing group preferences: '{3}'.", groupsToAdd.Count, groupNodesById.Count, groupPreferencesById.Count, string.Join(", ", groupsToAdd));
                await this.connector.AddGroupsAsync(groupsToAdd);
            }
            else
            {
                Logger.Verbose("Skipping adding groups as part of updating group preferences as no new groups in a total of '{0}' group nodes and '{1}' existing preferences were found.", groupNodesById.Count, groupPreferencesById.Count);
            }

            var groupsToRemove = groupPreferencesById.Where(kvp => !groupNodesById.ContainsKey(kvp.Key)).Select(kvp => kvp.Key).ToList();
            if (groupsToRemove.Any())
            {
                Logger.Verbose("Removing '{0}' groups as part of updating group preferences with a total of '{1}' group nodes and '{2}' existing preferences: '{3}'.", groupsToRemove.Count, groupNodesById.Count, groupPreferencesById.Count, string.Join(", ", groupsToRemove));
                await this.connector.RemoveGroupsAsync(groupsToRemove);
            }
            else
            {
                Logger.Verbose("Skipping removing groups as part of updating group preferences as no removed groups in a total of '{0}' group nodes and '{1}' existing preferences were found.", groupNodesById.Count, groupPreferencesById.Count);
            }

            // A group is marked only if it already had a preference, so groups added just above
            // are skipped. Its LastReadMessageId must also parse to a number above 0; unparsable
            // ids become -1, and the "0" produced at load time is excluded too. Finally, the
            // normalized id must compare greater than the stored marker, or there must be no
            // stored marker, so markers only move forward.
            var groupsToMarkAsRead = groupNodesById.Where(kvp => groupPreferencesById.ContainsKey(kvp.Key) && NumberUtilities.TryParse(kvp.Value.LastReadMessageId, -1) > 0).Select(kvp => new
            {
                ExistingLastReadId = groupPreferencesById[kvp.Key].Metadata.OfType<LastReadMessageMetadata>().Select(messageIdMetadata => messageIdMetadata.MessageId).FirstOrDefault(), 
                LastReadMessageId = GetNormalizedLastReadGroupMessageId(kvp.Value), 
                GroupId = kvp.Key
            }).Where(i => i.ExistingLastReadId == null || i.LastReadMessageId.CompareTo(i.ExistingLastReadId) > 0).Select(i => new
            {
                i.ExistingLastReadId,
                markAsReadUpdate = new MarkAsReadUpdate(i.GroupId, i.LastReadMessageId)
            }).ToList();
            if (groupsToMarkAsRead.Any())
            {
                Logger.Verbose("Marking '{0}' groups as read as part of updating group preferences with a total of '{1}' group nodes and '{2}' existing preferences: '{3}'.", groupsToMarkAsRead.Count, groupNodesById.Count, groupPreferencesById.Count, string.Join(", ", groupsToMarkAsRead.Select(maru => $"[GroupID='{maru.markAsReadUpdate.Id}', OldLastReadMessageID='{maru.ExistingLastReadId?.ToString() ?? "<none>"}', NewLastReadMessageID='{maru.markAsReadUpdate.LastReadId}']")));
                await this.connector.MarkAsReadAsync(groupsToMarkAsRead.Select(maru => maru.markAsReadUpdate).ToList());
            }
            else
            {
                Logger.Verbose("Skipping marking any groups as read as part of updating group preferences as no read groups in a total of '{0}' group nodes and '{1}' existing preferences were found.", groupNodesById.Count, groupPreferencesById.Count);
            }
        }

        /// <summary>
        /// If the last read id equals the last received id (ordinal comparison), the received time
        /// is used, otherwise the read time. With read "17" and received "17", the id is built from
        /// LastReceivedMessageTime.
        /// </summary>
        private IMessageId GetNormalizedLastReadGroupMessageId(GroupNode groupNode)
        {
            AssertionHelper.NotNull(groupNode, nameof(groupNode));

            long timestamp = string.Equals(groupNode.LastReadMessageId, groupNode.LastReceivedMessageId, StringComparison.Ordinal) ? groupNode.LastReceivedMessageTime : groupNode.LastReadMessageTime;
            return GetGroupMessageId(groupNode.LastReadMessageId, timestamp);
        }

        private IMessageId GetGroupMessageId(string messageId, long timestamp)
        {
            // A non-numeric id is passed to the connector as -1. The timestamp is converted by
            // TimeUtilities.GetDateTimeFromUnixTime, and the connector builds the message id from
            // both values.
            return connector.GetGroupMessageId(NumberUtilities.TryParse(messageId, -1), TimeUtilities.GetDateTimeFromUnixTime(timestamp));
        }

        /// <summary>
        /// Compares the user nodes with a fresh, non-forced load of the contact preferences,
        /// matching ids without regard to case. Missing contacts are added and stale ones removed.
        /// Per-contact failures reported in the result's Errors are logged as warnings and do not
        /// fault the task, so the overall save can still succeed.
        /// </summary>
        private async Task UpdateContactPreferencesAsync(IDictionary<string, UserNode> userNodesById)
        {
            AssertionHelper.NotNull(userNodesById, nameof(userNodesById));

            var contactPreferences = await this.connector.LoadContactPreferencesAsync(false);
            var contactPreferencesById = contactPreferences.ToDictionary(cp => cp.Id, cp => cp, StringComparer.OrdinalIgnoreCase);

            // A null node name gives a contact with no metadata. An empty name still gets a
            // display-name entry.
            var contactsToAdd = userNodesById.Where(kvp => !contactPreferencesById.ContainsKey(kvp.Key)).Select(kvp => new ContactPreference(kvp.Key, kvp.Value.Name == null ? Enumerable.Empty<IContactMetadata>() : new DisplayNameMetadata(kvp.Value.Name).ToEnumerable())).ToList();
            if (contactsToAdd.Any())
            {
                Logger.Verbose("Adding '{0}' contacts as part of updating contact preferences with a total of '{1}' user nodes and '{2}' existing contact preferences: '{3}'.", contactsToAdd.Count, userNodesById.Count, contactPreferencesById.Count, string.Join(", ", contactsToAdd));

                // The second argument is passed as null. A null or empty Errors means no contact
                // failed, and each error pairs a contact key with its exception.
                var addErrors = (await this.connector.AddContactsAsync(contactsToAdd, null)).Errors?.ToList();
                if (addErrors != null && addErrors.Any())
                {
                    Logger.Warn("Failed to add '{0}' contacts as part of updating contact preferences with '{1}' added contacts, failed contacts: '{2}'.", addErrors.Count, contactsToAdd.Count, string.Join(", ", addErrors));
                    foreach (var error in addErrors)
                    {
                        Logger.Warn("Contact '{0}' failed to be added with the following exception: '{1}'.", error.Key, error.Value);
                    }
                }
            }
            else
            {
                Logger.Verbose("Skipping adding contacts as part of updating contact preferences as no new contacts in a total of '{0}' user nodes and '{1}' existing preferences were found.", userNodesById.Count, contactPreferencesById.Count);
            }

            // Every contact preference without a matching user node is removed, ignoring case.
            var contactsToRemove = contactPreferencesById.Where(kvp => !userNodesById.ContainsKey(kvp.Key)).Select(kvp => kvp.Key).ToList();
            if (contactsToRemove.Any())
            {
                Logger.Verbose("Removing '{0}' contacts as part of updating contact preferences with a total of '{1}' user nodes and '{2}' existing preferences: '{3}'.", contactsToRemove.Count, userNodesById.Count, contactPreferencesById.Count, string.Join(", ", contactsToRemove));

                var removeErrors = (await this.connector.RemoveContactsAsync(contactsToRemove, null)).Errors?.ToList();
                if (removeErrors != null && removeErrors.Any())
                {
                    Logger.Warn("Failed to remove '{0}' contacts as part of updating contact preferences with '{1}' removed contacts, failed contacts: '{2}'.", removeErrors.Count, contactsToRemove.Count, string.Join(", ", removeErrors));
                    foreach (var error in removeErrors)
                    {
                        Logger.Warn("Contact '{0}' failed to be removed with the following exception: '{1}'.", error.Key, error.Value);
                    }
                }
            }
            else
            {
                Logger.Verbose("Skipping removing contacts as part of updating contact preferences as no removed contacts in a total of '{0}' user nodes and '{1}' existing preferences were found.", userNodesById.Count, contactPreferencesById.Count);
            }
        }

        /// <summary>
        /// Walks the tree depth first, one level at a time. First the groups, filters and users of
        /// this level are recorded with parentId; then the child folders, in ordinal name order,
        /// each get a new id and are walked. With root folders "B" and "A", "A" and its whole
        /// subtree get their ids before "B". A repeated node id keeps the later node in the lookup
        /// map, but both entries stay in the dock lists.
        /// </summary>
        private void FlattenDockStructure(IEnumerable<Node> dock, string parentId, IUniqueIdProvider folderIdProvider, FlattenedDock flattenedDockAggregate)
        {
            AssertionHelper.NotNull(dock, nameof(dock));
            AssertionHelper.NotNull(parentId, nameof(parentId));
            AssertionHelper.NotNull(folderIdProvider, nameof(folderIdProvider));
            AssertionHelper.NotNull(flattenedDockAggregate, nameof(flattenedDockAggregate));

            var dockStructureNodes = dock.ToList();
            var childrenFolders = new List<DynamicInternalNode>();
            foreach (var dockStructureNode in dockStructureNodes)
            {
                switch (dockStructureNode)
                {
                    case GroupNode groupNode:
                        flattenedDockAggregate.DockStructureGroups.Add(new DockStructureGroup(groupNode.Id, parentId));
                        flattenedDockAggregate.GroupNodesById[groupNode.Id] = groupNode;
                        break;
                    case FilterNode filterNode:
                        flattenedDockAggregate.DockStructureFilters.Add(new DockStructureFilter(filterNode.Id, parentId));
                        flattenedDockAggregate.FilterNodesById[filterNode.Id] = filterNode;
                        break;
                    case UserNode userNode:
                        flattenedDockAggregate.DockStructureContacts.Add(new DockStructureContact(userNode.Id, parentId));
                        flattenedDockAggregate.UserNodesById[userNode.Id] = userNode;
                        break;
                    case DynamicInternalNode dynamicInternalNode:
                        childrenFolders.Add(dynamicInternalNode);
                        break;
                }
            }

            // Sorting folders by name makes id assignment depend only on names and nesting, not on
            // the order of folders within a level. Items other than folders keep their original
            // order.
            foreach (var childrenFolder in childrenFolders.OrderBy(fn => fn.Name, StringComparer.Ordinal))
            {
                var folderId = folderIdProvider.GetNewUniqueId();

                flattenedDockAggregate.DockStructureFolderNodes.Add(new DockStructureFolderNode(childrenFolder.Name, folderId, parentId, childrenFolder.Expanded));

                FlattenDockStructure(childrenFolder.Children, folderId, folderIdProvider, flattenedDockAggregate);
            }
        }

        /// <summary>
        /// Only the highest InviteId is sent, after the connector converts it with GetInvitationId.
        /// Max throws on an empty sequence, so callers must pass at least one invitation, as
        /// SavePreferencesAsync does.
        /// </summary>
        private async Task UpdateInvitationsAsync(IEnumerable<GroupInvitation> invitations)
        {
            AssertionHelper.NotNull(invitations, nameof(invitations));

            var maxReadInviteId = invitations.Max(i => i.InviteId);
            var invitationId = connector.GetInvitationId(maxReadInviteId);

            Logger.Verbose("Marking invitations as read with a newest invitation ID of '{0}' from the maximum ID '{1}' of a total of '{2}' invitations.", invitationId, maxReadInviteId, invitations.Count());

            await this.connector.MarkInvitationsAsReadAsync(invitationId);
        }

        /// <summary>
        /// Rebuilds the preference of every filter node that is new or that CheckForUpdate reports
        /// as changed. Removal covers preferences with no node and the changed ones, which are
        /// removed before being added back. With stored {f1, f2} and nodes {f1 changed, f3}, f1 and
        /// f2 are removed, then f1 and f3 are added. Removal is awaited before adding, so the
        /// re-added f1 is not removed.
        /// </summary>
        private async Task UpdateFilterPreferencesAsync(IDictionary<string, FilterNode> filterNodesById, IDictionary<string, GroupNode> groupNodesById)
        {
            AssertionHelper.NotNull(filterNodesById, nameof(filterNodesById));
            AssertionHelper.NotNull(groupNodesById, nameof(groupNodesById));

            var filterPreferences = await connector.LoadFilterPreferencesAsync(false);
            var filterPreferencesById = filterPreferences.ToDictionary(fp => fp.Id, fp => fp, StringComparer.OrdinalIgnoreCase);

            var filterNodes = filterNodesById.Where(kvp => !filterPreferencesById.ContainsKey(kvp.Key) || CheckForUpdate(filterPreferencesById[kvp.Key], kvp.Value)).Select(kvp => kvp.Value).ToList();

            var filterPreferencesToAdd = new List<IFilterPreference>();

            foreach (var filterNode in filterNodes)
            {
                // Private names are kept as ids, and group names are turned back into group ids by
                // a case-insensitive name match among the saved group nodes. Names with no
                // matching group are dropped. Dictionary.Add throws ArgumentException if the same
                // key arrives twice.
                var chatNamesGroup = new Dictionary<string, Collaboration.Model.ChatType>();
                if (filterNode.ChatMatchCriteria?.ChatNamesByType != null)
                {
                    foreach (var kv in filterNode.ChatMatchCriteria.ChatNamesByType)
                    {
                        if (kv.Value == null) continue;

                        switch (kv.Key)
                        {
                            case ChatType.Private:
                                foreach (var chatName in kv.Value)
                                {
                                    chatNamesGroup.Add(chatName, Collaboration.Model.ChatType.Private);
                                }

                                break;
                            case ChatType.Group:
                                foreach (var chatName in kv.Value)
                                {
                                    var groupNode = groupNodesById.Values.FirstOrDefault(node => node.Name.Equals(chatName, StringComparison.OrdinalIgnoreCase));
                                    if (groupNode != null)
                                    {
                                        chatNamesGroup.Add(groupNode.Id, Collaboration.Model.ChatType.Group);
                                    }
                                }
                                break;
                        }
                    }
                }

                // filterNode.ChatMatchCriteria and ContactMatchCriteria are read here without null
                // checks, so every filter node passed in must carry both.
                var chatMatchCriteria = new ChatMatchCriteria(
                    chatNamesGroup,
                    filterNode.ChatMatchCriteria.OnlyPrivate,
                    filterNode.ChatMatchCriteria.OnlyGroup,
                    filterNode.ChatMatchCriteria.MarkAsRead);

                // The reverse mapping: IncludeOwnMessages is the inverse of Negative. MatchMode is
                // Whitelist when names are listed, or when Me is set without Negative. Otherwise it
                // is Blacklist. Names default to an empty list rather than null.
                var contactMatchCriteria = new ContactMatchCriteria(!filterNode.ContactMatchCriteria.Negative, filterNode.ContactMatchCriteria.Names ?? Array.Empty<string>(), filterNode.ContactMatchCriteria.Names != null && filterNode.ContactMatchCriteria.Names.Any() || filterNode.ContactMatchCriteria.Me && !filterNode.ContactMatchCriteria.Negative ? MatchMode.Whitelist : MatchMode.Blacklist);

                // The parts are joined with single spaces, and a conjunctive part contributes each
                // child prefixed by a space, so "foo" plus conjunctive ["a","b"] gives "foo  a b".
                // Whole-word, case and regex are each true when every plain part has the flag or
                // every conjunctive part's children all do. Match-all-words is true when any
                // conjunctive part exists. The Aggregate has no seed and throws on an empty
                // non-null parts list.
                var textToMatchCriteria = new TextToMatchCriteria(
                    filterNode.TextMatchCriteria?.PositiveParts == null ? string.Empty : filterNode.TextMatchCriteria.PositiveParts.Select(pp =>
                    {
                        switch (pp)
                        {
                            case TextMatchCriteriaTextPart cp:
                                return cp.Text;
                            case TextMatchCriteriaConjunctivePart cj:
                                return cj.ChildParts.Aggregate(string.Empty,
                                    (current, childTextPart) => current + " " + childTextPart.Text);
                            default:
                                return string.Empty;
                        }
                    }).Aggregate((s1, s2) => s1 + " " + s2),
                    filterNode.TextMatchCriteria?.PositiveParts != null && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaTextPart>().Any() && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaTextPart>().All(tp => tp.MatchWholeWord) || filterNode.TextMatchCriteria?.PositiveParts != null && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaConjunctivePart>().Any() && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaConjunctivePart>().All(cp => cp.ChildParts.All(tp => tp.MatchWholeWord)),
                    filterNode.TextMatchCriteria?.PositiveParts != null && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaConjunctivePart>().Any(),
                    filterNode.TextMatchCriteria?.PositiveParts != null && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaTextPart>().Any() && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaTextPart>().All(tp => tp.MatchCase) || filterNode.TextMatchCriteria?.PositiveParts != null && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaConjunctivePart>().Any() && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaConjunctivePart>().All(cp => cp.ChildParts.All(tp => tp.MatchCase)),
                    filterNode.TextMatchCriteria?.PositiveParts != null && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaTextPart>().Any() && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaTextPart>().All(tp => tp.IsRegex) || filterNode.TextMatchCriteria?.PositiveParts != null && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaConjunctivePart>().Any() && filterNode.TextMatchCriteria.PositiveParts.OfType<TextMatchCriteriaConjunctivePart>().All(cp => cp.ChildParts.All(tp => tp.IsRegex)));

                // All five metadata values are written explicitly, including false ones, and
                // broadcast is always written as enabled, so a saved filter always carries every
                // flag that CheckForUpdate reads.
                var disabledMetadata = new FilterDisabledMetadata(filterNode.Disabled);
                var expertModeMetadata = new FilterExpertModeMetadata(filterNode.ExpertMode);
                var markChatsAsReadMetadata = new FilterMarkChatsAsReadMetadata(filterNode.MarkChatsAsRead);
                var broadcastEnabledMetadata = new FilterBroadcastEnabledMetadata(true);
                var userDefinedMetadata = new FilterUserDefinedMetadata(filterNode.UserDefined);

                var matchCriteria = new IMatchCriteria[] { contactMatchCriteria, chatMatchCriteria, textToMatchCriteria }.CreateEnumerable();

                var metadata = new IMetadata[]
                {
                    disabledMetadata, expertModeMetadata, markChatsAsReadMetadata, broadcastEnabledMetadata, userDefinedMetadata
                }.CreateEnumerable();

                var filterSettings = new Collaboration.Model.Filters.FilterSettings(matchCriteria, metadata);

                filterPreferencesToAdd.Add(new Collaboration.Model.Filters.FilterPreference(filterNode.Id, filterNode.Name, filterSettings));
            }

            var preferenceFilterIdsToRemove = filterPreferencesById.Where(kvp => !filterNodesById.ContainsKey(kvp.Key) || filterPreferencesToAdd.Any(fp => fp.Id.Equals(kvp.Key, StringComparison.OrdinalIgnoreCase))).Select(kvp => kvp.Key).ToList();
            if (preferenceFilterIdsToRemove.Any())
            {
                Logger.Verbose("Removing '{0}' filters as part of updating filters preferences with a total of '{1}' filter nodes and '{2}' existing preferences: '{3}'.", preferenceFilterIdsToRemove.Count, filterNodesById.Count, filterPreferencesById.Count, string.Join(", ", preferenceFilterIdsToRemove));
                await this.connector.RemoveFiltersAsync(preferenceFilterIdsToRemove);
            }
            else
            {
                Logger.Verbose("Skipping removing filters as part of updating filter preferences as no removed filters in a total of '{0}' filter nodes and '{1}' existing preferences were found.", filterNodesById.Count, filterPreferencesById.Count);
            }

            if (filterPreferencesToAdd.Any())
            {
                Logger.Verbose("Adding or updating '{0}' filters as part of updating filter preferences with a total of '{1}' filter nodes and '{2}' existing filter preferences: '{3}'.", filterPreferencesToAdd.Count, filterNodesById.Count, filterPreferencesById.Count, string.Join(", ", filterPreferencesToAdd));
                await this.connector.AddFiltersAsync(filterPreferencesToAdd);
            }
            else
            {
                Logger.Verbose("Skipping adding filters as part of updating filter preferences as no new filters in a total of '{0}' filter nodes and '{1}' existing preferences were found.", filterNodesById.Count, filterPreferencesById.Count);
            }
        }

        /// <summary>
        /// Each invitation record becomes a group invitation whose display name comes from its
        /// first InvitationDisplayNameMetadata, or from TargetId when that metadata is absent. For
        /// a target "grp-1" with no display name, the group is named "grp-1". The third argument is
        /// always -1, and the id comes from the connector's GetUniqueInvitationId.
        /// </summary>
        private async Task<IEnumerable<GroupInvitation>> LoadInvitationsAsync(bool forceRefresh)
        {
            var invitations = await SafeLoadPreferencesAsync(() => connector.LoadInvitationsAsync(forceRefresh), Enumerable.Empty<IInvitationPreference>, "invitations");
            return invitations.Select(i =>
            {
                var displayNameMetadata = i.Metadata.FirstOrDefault(m => m is InvitationDisplayNameMetadata);
                var displayName = i.TargetId;
                if (displayNameMetadata != null)
                {
                    displayName = ((InvitationDisplayNameMetadata)displayNameMetadata).DisplayName;
                }

                return new GroupInvitation(new Group(displayName, i.TargetId), i.IsNew, -1, connector.GetUniqueInvitationId(i.InvitationId));
            }).ToList();
        }

        /// <summary>
        /// Each non-null contact preference becomes a user node named by its first display-name
        /// metadata, or by an empty string. It is placed in the folder named by its first dock
        /// entry (ids matched ignoring case), or under the root when there is no entry or the
        /// folder is unknown. The logged-on user is left out on both paths.
        /// </summary>
        private void LoadContactsIntoFolders(IEnumerable<IDockStructureContact> contacts, IEnumerable<IContactPreference> contactPreferences, IDictionary<string, DynamicInternalNode> folderIdDict)
        {
            AssertionHelper.NotNull(contacts, nameof(contacts));
            AssertionHelper.NotNull(contactPreferences, nameof(contactPreferences));
            AssertionHelper.NotNull(folderIdDict, nameof(folderIdDict));

            var contactLookup = contacts.ToLookup(c => c.Id, c => c, StringComparer.OrdinalIgnoreCase);

            foreach (var contactPreference in contactPreferences.Where(c => c != null))
            {
                var contactName = contactPreference.Metadata.OfType<DisplayNameMetadata>().Select(displayNameMetadata => displayNameMetadata.DisplayName).FirstOrDefault() ?? string.Empty;

                var userNode = new UserNode { Name = contactName, Id = contactPreference.Id };

                if (contactLookup.Contains(contactPreference.Id))
                {
                    var dockStructureContact = contactLookup[contactPreference.Id].First();
                    if (!dockStructureContact.Id.Equals(shimConnectorState.LoggedOnUserId, StringComparison.OrdinalIgnoreCase))
                    {
                        if (folderIdDict.ContainsKey(dockStructureContact.ParentFolderId))
                        {
                            folderIdDict[dockStructureContact.ParentFolderId].Children.Add(userNode);
                        }
                        else
                        {
                            folderIdDict["0"].Children.Add(userNode);
                        }
                    }
                }
                else if (!contactPreference.Id.Equals(shimConnectorState.LoggedOnUserId, StringComparison.OrdinalIgnoreCase))
                {
                    folderIdDict["0"].Children.Add(userNode);
                }
            }
        }

        /// <summary>
        /// Each group preference becomes a group node whose read and received id and time are set
        /// to the same values, so a freshly loaded group shows as read up to its stored marker. It
        /// is placed in its dock folder, or under the root when it has no dock entry or the folder
        /// is unknown.
        /// </summary>
        private void LoadGroupsIntoFolders(IEnumerable<IDockStructureGroup> groups, IEnumerable<IGroupPreference> groupPreferences, IDictionary<string, DynamicInternalNode> folderIdDict)
        {
            AssertionHelper.NotNull(groups, nameof(groups));
            AssertionHelper.NotNull(groupPreferences, nameof(groupPreferences));
            AssertionHelper.NotNull(folderIdDict, nameof(folderIdDict));

            var groupLookup = groups.ToLookup(g => g.Id, g => g, StringComparer.OrdinalIgnoreCase);

            foreach (var groupPreference in groupPreferences)
            {
                var messageId = groupPreference.Metadata.OfType<LastReadMessageMetadata>().Select(messageIdMetadata => messageIdMetadata.MessageId).FirstOrDefault();
                var groupName = groupPreference.Metadata.OfType<NameMetadata>().Select(nameMetadata => nameMetadata.Name).FirstOrDefault() ?? string.Empty;

                string strMessageId;
                long timeStamp;

                // A missing marker, or one whose timestamp is earlier than the Unix epoch, gives
                // id "0" and time 0. UpdateGroupPreferencesAsync skips ids that are not above 0,
                // so saving such a group unchanged sends no marker.
                if (messageId == null || connector.GetTimestamp(messageId) < TimeUtilities.UnixEpoch)
                {
                    strMessageId = 0.ToString(CultureInfo.InvariantCulture);
                    timeStamp = 0;
                }
                else
                {
                    strMessageId = connector.GetUniqueMessageId(messageId).ToString(CultureInfo.InvariantCulture);
                    timeStamp = connector.GetTimestamp(messageId).ToUnixTimeMilliseconds();
                }

                var groupNode = new GroupNode
                {
                    LastReadMessageTime = timeStamp, 
                    LastReceivedMessageTime = timeStamp, 
                    LastReadMessageId = strMessageId, 
                    LastReceivedMessageId = strMessageId, 
                    Name = groupName, 
                    Id = groupPreference.Id
                };

                if (groupLookup.Contains(groupPreference.Id))
                {
                    // The parent id is formatted with the invariant culture, as LoadFolders
                    // formats its keys, so the two strings match.
                    var parentId = groupLookup[groupPreference.Id].First().ParentFolderId.ToString(CultureInfo.InvariantCulture);
                    if (folderIdDict.ContainsKey(parentId))
                    {
                        folderIdDict[parentId].Children.Add(groupNode);
                    }
                    else
                    {
                        folderIdDict["0"].Children.Add(groupNode);
                    }
                }
                else
                {
                    folderIdDict["0"].Children.Add(groupNode);
                }
            }
        }

        /// <summary>
        /// Places folders in passes. A folder whose parent is already in the map is attached and
        /// registered under its own id; the others are retried. For [child with parent 5, folder 5
        /// with parent 0], the first pass places 5 and the retry places the child. Dictionary.Add
        /// throws ArgumentException if two folders share an id.
        /// </summary>
        private void LoadFolders(IEnumerable<IDockStructureFolderNode> folders, Dictionary<string, DynamicInternalNode> folderIdDict)
        {
            AssertionHelper.NotNull(folders, nameof(folders));
            AssertionHelper.NotNull(folderIdDict, nameof(folderIdDict));

            var missingParentFolders = new List<IDockStructureFolderNode>();

            foreach (var folder in folders)
            {
                var folderParentId = folder.ParentFolderId.ToString(CultureInfo.InvariantCulture);
                if (folderIdDict.ContainsKey(folderParentId))
                {
                    var currentFolder = new DynamicInternalNode(folder.Name, folder.Id, folder.Expanded, new List<Node>());
                    folderIdDict[folderParentId].Children.Add(currentFolder);
                    folderIdDict.Add(folder.Id.ToString(CultureInfo.InvariantCulture), currentFolder);
                }
                else
                {
                    missingParentFolders.Add(folder);
                }
            }

            if (missingParentFolders.Any())
            {
                // A pass that places no folder would repeat forever. A folder left whose parent is
                // not among those left is then placed under the root, as groups, contacts and
                // filters with a missing parent are, and the others are retried, since they may
                // name it as their parent.
                if (missingParentFolders.Count == folders.Count())
                {
                    var orphanFolder = missingParentFolders.FirstOrDefault(folder => missingParentFolders.All(other => other.Id != folder.ParentFolderId)) ?? missingParentFolders[0];
                    var rootedFolder = new DynamicInternalNode(orphanFolder.Name, orphanFolder.Id, orphanFolder.Expanded, new List<Node>());
                    folderIdDict["0"].Children.Add(rootedFolder);
                    folderIdDict.Add(orphanFolder.Id.ToString(CultureInfo.InvariantCulture), rootedFolder);
                    missingParentFolders.Remove(orphanFolder);
                }

                // Each retry gets strictly fewer folders than this call, because either some
                // folder was placed or one was moved to the root above, so the recursion ends.
                LoadFolders(missingParentFolders, folderIdDict);
            }
        }

        private void RegisterEventHandlers()
        {
            this.connector.FilterAdded += OnFilterAdded;
            this.connector.FilterRemoved += OnFilterRemoved;
            this.connector.FilterUpdated += OnFilterUpdated;
            this.connector.GroupAdded += OnGroupAdded;
            this.connector.GroupRemoved += OnGroupRemoved;
            this.connector.GroupMarkedAsRead += OnGroupMarkedAsRead;
        }

        /// <summary>
        /// The message id and timestamp are converted the same way LoadGroupsIntoFolders converts
        /// them, as a unique id string and Unix milliseconds, so the event matches the node fields
        /// set at load time.
        /// </summary>
        private void OnGroupMarkedAsRead(object sender, GroupMarkedAsReadEventArgs groupMarkedAsReadEventArgs)
        {
            var groupPreference = groupMarkedAsReadEventArgs.GroupMarkedAsRead;
            var messageId = groupPreference.Metadata.OfType<LastReadMessageMetadata>().Select(messageIdMetadata => messageIdMetadata.MessageId).FirstOrDefault();

            var uniqueMessageId = connector.GetUniqueMessageId(messageId).ToString(CultureInfo.InvariantCulture);
            var timeStamp = connector.GetTimestamp(messageId).ToUnixTimeMilliseconds();

            Logger.Verbose("Handling marking as read of group '{0}' with last read ID '{1}' by adding group marked as read event with message ID '{2}' and timestamp '{3}'.", groupPreference.Id, messageId, uniqueMessageId, timeStamp);

            EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupMarkedAsReadEvent(groupPreference.Id, uniqueMessageId, timeStamp)));
        }

        /// <summary>
        /// The removal event carries only the group id. The name is read just for the log message.
        /// </summary>
        private void OnGroupRemoved(object sender, GroupRemovedEventArgs groupRemovedEventArgs)
        {
            var groupName = groupRemovedEventArgs.RemovedGroup.Metadata.OfType<NameMetadata>().Select(nameMetadata => nameMetadata.Name).FirstOrDefault();
            Logger.Verbose("Handling removal of group '{0}' with name '{1}' by adding group removed event.", groupRemovedEventArgs.RemovedGroup.Id, groupName ?? "<empty>");

            EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupRemovedEvent(groupRemovedEventArgs.RemovedGroup.Id)));
        }

        /// <summary>
        /// A group without name metadata is announced with an empty name.
        /// </summary>
        private void OnGroupAdded(object sender, GroupAddedEventArgs groupAddedEventArgs)
        {
            var groupName = groupAddedEventArgs.AddedGroup.Metadata.OfType<NameMetadata>().Select(nameMetadata => nameMetadata.Name).FirstOrDefault();
            Logger.Verbose("Handling addition of group '{0}' with name '{1}' by adding group added event.", groupAddedEventArgs.AddedGroup.Id, groupName ?? "<empty>");

            EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new GroupAddedEvent(groupAddedEventArgs.AddedGroup.Id, groupName ?? string.Empty)));
        }

        /// <summary>
        /// The group preferences are reloaded without forcing a refresh on every update, so that
        /// GetFilterNode can show group ids as names. A null chat or contact criteria is replaced
        /// by a default instance before the event is raised. On a caught failure the error is
        /// logged and no event is raised.
        /// </summary>
        private async void OnFilterUpdated(object sender, FilterUpdatedEventArgs filterUpdatedEventArgs)
        {
            try
            {
                Logger.Verbose("Handling update of filter '{0}' with name '{1}' by loading group preferences for construction of filter updated event.", filterUpdatedEventArgs.UpdatedFilter.Id, filterUpdatedEventArgs.UpdatedFilter.DisplayName);
                var groupPreferences = await this.connector.LoadGroupPreferencesAsync(false).ConfigureAwait(false);

                Logger.Verbose("Adding filter updated event for added filter '{0}' and '{1}' loaded group preferences.", filterUpdatedEventArgs.UpdatedFilter.Id, groupPreferences.Count());
                var filterNode = GetFilterNode(filterUpdatedEventArgs.UpdatedFilter, groupPreferences);

                var filterPreference = new FilterPreference(filterNode.Id, filterNode.Name)
                {
                    ChatMatchCriteria = filterNode.ChatMatchCriteria ?? new CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ChatMatchCriteria(), 
                    ContactMatchCriteria = filterNode.ContactMatchCriteria ?? new CaldaVex.Core.FrontEnd.Compatibility.Model.Filter.ContactMatchCriteria(), 
                    IsDisabled = filterNode.Disabled, 
                    IsExpertMode = filterNode.ExpertMode, 
                    IsReverseMode = filterNode.ReverseMode, 
                    IsUserDefined = filterNode.UserDefined, 
                    MarkChatsAsRead = filterNode.MarkChatsAsRead, 
                    TextMatchCriteria = filterNode.TextMatchCriteria
                };

                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new FilterUpdatedEvent(filterPreference)));
            }
            catch (PreferencesLoadException exception)
            {
                Logger.Error("Failed to add filter updated event for update of filter '{0}' with name '{1}' as the loading of group preferences failed. See the exception for details.", exception, filterUpdatedEventArgs.UpdatedFilter.Id, filterUpdatedEventArgs.UpdatedFilter.DisplayName);
            }
            catch (ObjectDisposedException exception)
            {
                Logger.Verbose("Failed to add filter updated event for update of filter '{0}' with name '{1}' as an underlyign object has been disposed. See the exception for details.", exception, filterUpdatedEventArgs.UpdatedFilter.Id, filterUpdatedEventArgs.UpdatedFilter.DisplayName);
            }
            catch (NotSupportedException exception)
            {
                Logger.Error("Failed to add filter updated event for update of filter '{0}' with name '{1}' as the loading of group preferences failed. See the exception for details.", exception, filterUpdatedEventArgs.UpdatedFilter.Id, filterUpdatedEventArgs.UpdatedFilter.DisplayName);
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to add filter updated event for update of filter '{0}' with name '{1}' as the loading of group preferences failed. See the exception for details.", exception, filterUpdatedEventArgs.UpdatedFilter.Id, filterUpdatedEventArgs.UpdatedFilter.DisplayName);
            }
        }

        /// <summary>
        /// The removal event carries only the filter id; no reload is needed for it.
        /// </summary>
        private void OnFilterRemoved(object sender, FilterRemovedEventArgs filterRemovedEventArgs)
        {
            Logger.Verbose("Handling removal of filter '{0}' with display name '{1}' by adding filter removed event.", filterRemovedEventArgs.RemovedFilter.Id, filterRemovedEventArgs.RemovedFilter.DisplayName);

            EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new FilterRemovedEvent(filterRemovedEventArgs.RemovedFilter.Id)));
        }

        /// <summary>
        /// Built the same way as the update handler: group preferences are reloaded for name
        /// lookups, and the node from GetFilterNode is copied into a front-end FilterPreference. On
        /// a caught failure the error is logged and no event is raised.
        /// </summary>
        private async void OnFilterAdded(object sender, FilterAddedEventArgs filterAddedEventArgs)
        {
            try
            {
                Logger.Verbose("Handling addition of filter '{0}' with name '{1}' by loading group preferences for construction of filter added event.", filterAddedEventArgs.AddedFilter.Id, filterAddedEventArgs.AddedFilter.DisplayName);
                var groupPreferences = await this.connector.LoadGroupPreferencesAsync(false).ConfigureAwait(false);

                Logger.Verbose("Adding filter added event for added filter '{0}' and '{1}' loaded group preferences.", filterAddedEventArgs.AddedFilter.Id, groupPreferences.Count());
                var filterNode = GetFilterNode(filterAddedEventArgs.AddedFilter, groupPreferences);

                var filterPreference = new FilterPreference(filterNode.Id, filterNode.Name)
                {
                    ChatMatchCriteria = filterNode.ChatMatchCriteria,
                    ContactMatchCriteria = filterNode.ContactMatchCriteria,
                    IsDisabled = filterNode.Disabled,
                    IsExpertMode = filterNode.ExpertMode,
                    IsReverseMode = filterNode.ReverseMode,
                    IsUserDefined = filterNode.UserDefined,
                    MarkChatsAsRead = filterNode.MarkChatsAsRead,
                    TextMatchCriteria = filterNode.TextMatchCriteria
                };

                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new FilterAddedEvent(filterPreference)));
            }
            catch (PreferencesLoadException exception)
            {
                Logger.Error("Failed to add filter added event for addition of filter '{0}' with name '{1}' as the loading of group preferences failed. See the exception for details.", exception, filterAddedEventArgs.AddedFilter.Id, filterAddedEventArgs.AddedFilter.DisplayName);
            }
            catch (ObjectDisposedException exception)
            {
                Logger.Verbose("Failed to add filter added event for addition of filter '{0}' with name '{1}' as an underlyign object has been disposed. See the exception for details.", exception, filterAddedEventArgs.AddedFilter.Id, filterAddedEventArgs.AddedFilter.DisplayName);
            }
            catch (NotSupportedException exception)
            {
                Logger.Error("Failed to add filter added event for addition of filter '{0}' with name '{1}' as the loading of group preferences failed. See the exception for details.", exception, filterAddedEventArgs.AddedFilter.Id, filterAddedEventArgs.AddedFilter.DisplayName);
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to add filter added event for addition of filter '{0}' with name '{1}' as the loading of group preferences failed. See the exception for details.", exception, filterAddedEventArgs.AddedFilter.Id, filterAddedEventArgs.AddedFilter.DisplayName);
            }
        }

        #endregion
    }
}
