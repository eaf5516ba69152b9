/*
 * Ties the profile's saved preferences to the session lifecycle and keeps them in step with later
 * changes. When the session state becomes ProfileLoading, it holds the state change open,
 * initializes favourites, then fetches group, contact, dock, notification, client and
 * open-conversation data in parallel and loads the results into the models. When the state becomes
 * LoggingOff, it holds the change open while the pending saves of five models are written. Between
 * those points, group and contact add and remove events are passed on to the preferences
 * persistence manager. Most fetch failures are logged and replaced with empty values, so loading
 * can go on with partial data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;
using CaldaVex.Core.FrontEnd.UserServices.Model.Favorites;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Model.Contacts;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using ContactAddedEventArgs = CaldaVex.Core.FrontEnd.UserServices.Model.Contacts.ContactAddedEventArgs;
using ContactRemovedEventArgs = CaldaVex.Core.FrontEnd.UserServices.Model.Contacts.ContactRemovedEventArgs;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Profile
{
    /// <summary>
    /// Defines behaviour for managing the lifecycle of a profile via intent model updates and connector callbacks.
    /// </summary>
    internal sealed class ProfileManager : IProfileManager
    {
        /// <summary>
        /// Guards Dispose so that handler removal and disposal of the owned managers run at most
        /// once, even if Dispose is called again.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Profile Manager");

        private readonly ISessionStateModel sessionStateModel;
        private readonly IGroupModelCollection groupsModel;
        private readonly IConversationUnreadCountModelCollection conversationUnreadCounts;
        private readonly IFavoritesModel favoritesModel;
        private readonly IUserModelCollection usersModel;
        private readonly IContactsModel contactsModel;
        private readonly IPreferencesModel notificationsModel;
        private readonly IUserInfoManager userInfoManager;
        /// <summary>
        /// Its Connector property supplies the three back-end loads for group preferences, contact
        /// preferences and the dock structure.
        /// </summary>
        private readonly ICoupledConnector<CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector, IShimmableConnector> coupledConnector;
        private readonly IPreferencesPersistenceManager preferencesPersistenceManager;
        /// <summary>
        /// A second IPreferencesModel, separate from notificationsModel, which is initialized and
        /// flushed at the same points in the lifecycle.
        /// </summary>
        private readonly IPreferencesModel clientPreferencesModel;
        private readonly IFoldersModel foldersModel;
        private readonly IOpenConversationsManager openConversationsManager;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="sessionStateModel">
        /// An instance of <see cref="ISessionStateModel"/> containing state associated with the current session.
        /// </param>
        /// <param name="groupsModel">
        /// An instance of <see cref="IGroupModelCollection"/> containing state associated with known groups.
        /// </param>
        /// <param name="conversationUnreadCounts">
        /// An instance of <see cref="IConversationUnreadCountModelCollection"/> containing unread state for conversations with known conversations.
        /// </param>
        /// <param name="favoritesModel">
        /// An instance of <see cref="IFavoritesModel"/> containing state associated with favourite users.
        /// </param>
        /// <param name="usersModel">
        /// An instance of <see cref="IUserModelCollection"/> containing state associated with known users.
        /// </param>
        /// <param name="contactsModel">
        /// An instance of <see cref="IContactsModel"/> containing state associated with known contacts.
        /// </param>
        /// <param name="notificationsModel">
        /// An instance of <see cref="IPreferencesModel"/> containing state associated with notification preferences.
        /// </param>
        /// <param name="userInfoManager">
        /// An instance of <see cref="IUserInfoManager"/> responsible for coordinating fetching of contact metadata.
        /// </param>
        /// <param name="coupledConnector">
        /// An instance of <see cref="ICoupledConnector{TFrontEnd, TBackEnd}"/> used to interface with the back-end.
        /// </param>
        /// <param name="preferencesPersistenceManager">
        /// An instance of <see cref="IPreferencesPersistenceManager"/> containing the settings for the current profile.
        /// </param>
        /// <param name="clientPreferencesModel">
        /// An instance of <see cref="IPreferencesModel"/> representing the profile-scoped client preferences.
        /// </param>
        /// <param name="foldersModel">
        /// An instance of <see cref="IFoldersModel"/> representing the profile-scoped folders.
        /// </param>
        /// <param name="openConversationsManager">
        /// An instance of <see cref="IOpenConversationsManager"/> representing the profile-scoped open conversations.
        /// </param>
        public ProfileManager(
            ISessionStateModel sessionStateModel,
            IGroupModelCollection groupsModel,
            IConversationUnreadCountModelCollection conversationUnreadCounts,
            IFavoritesModel favoritesModel,
            IUserModelCollection usersModel,
            IContactsModel contactsModel,
            IPreferencesModel notificationsModel,
            IUserInfoManager userInfoManager,
            ICoupledConnector<CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector, IShimmableConnector> coupledConnector,
            IPreferencesPersistenceManager preferencesPersistenceManager,
            IPreferencesModel clientPreferencesModel,
            IFoldersModel foldersModel,
            IOpenConversationsManager openConversationsManager
        )
        {
            // Every dependency is checked before any field is stored or any handler is attached.
            AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");
            AssertionHelper.NotNull(groupsModel, "groupsModel");
            AssertionHelper.NotNull(conversationUnreadCounts, "conversationUnreadCounts");
            AssertionHelper.NotNull(favoritesModel, "favoritesModel");
            AssertionHelper.NotNull(usersModel, "usersModel");
            AssertionHelper.NotNull(contactsModel, nameof(contactsModel));
            AssertionHelper.NotNull(notificationsModel, "notificationsModel");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");
            AssertionHelper.NotNull(coupledConnector, "coupledConnector");
            AssertionHelper.NotNull(preferencesPersistenceManager, nameof(preferencesPersistenceManager));
            AssertionHelper.NotNull(clientPreferencesModel, nameof(clientPreferencesModel));
            AssertionHelper.NotNull(foldersModel, nameof(foldersModel));
            AssertionHelper.NotNull(openConversationsManager, nameof(openConversationsManager));

            this.sessionStateModel = sessionStateModel;
            this.groupsModel = groupsModel;
            this.usersModel = usersModel;
            this.conversationUnreadCounts = conversationUnreadCounts;
            this.favoritesModel = favoritesModel;
            this.usersModel = usersModel;
            this.contactsModel = contactsModel;
            this.notificationsModel = notificationsModel;
            this.userInfoManager = userInfoManager;
            this.coupledConnector = coupledConnector;
            this.preferencesPersistenceManager = preferencesPersistenceManager;
            this.clientPreferencesModel = clientPreferencesModel;
            this.foldersModel = foldersModel;
            this.openConversationsManager = openConversationsManager;

            // Handlers are attached only after every field is assigned, because each handler reads
            // these fields. Dispose detaches the same five handlers.
            this.sessionStateModel.StateChanged += OnSessionStateChanged;
            this.groupsModel.ModelAdded += OnGroupAdded;
            this.groupsModel.ModelRemoved += OnGroupRemoved;
            this.contactsModel.ContactAdded += OnContactAdded;
            this.contactsModel.ContactRemoved += OnContactRemoved;
        }

        /// <summary>
        /// Destroys the profile manager.
        /// </summary>
        public void Dispose()
        {
            // TrySet returning false means an earlier Dispose already ran, so nothing is detached
            // or disposed a second time.
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            // Handlers are detached before the managers are disposed, so no later model event
            // reaches this instance while its managers are going away.
            this.sessionStateModel.StateChanged -= OnSessionStateChanged;
            this.groupsModel.ModelAdded -= OnGroupAdded;
            this.groupsModel.ModelRemoved -= OnGroupRemoved;
            this.contactsModel.ContactAdded -= OnContactAdded;
            this.contactsModel.ContactRemoved -= OnContactRemoved;

            // Of the injected dependencies, only the open conversations manager and the user info
            // manager are disposed here. The models are left to their owner.
            this.openConversationsManager.Dispose();

            this.userInfoManager.Dispose();
        }

        /// <summary>
        /// Handles changing state (either login or logoff) for the current profile.
        /// </summary>
        private async void OnSessionStateChanged(object sender, StateChangedEventArgs<UserServicesSessionState> stateChangedEventArgs)
        {
            // The handler is async void, so the raiser regains control at the first await. The
            // deferral registered through WaitFor is the only way the raiser can tell when loading
            // or flushing has finished.
            if (stateChangedEventArgs.NewState == UserServicesSessionState.ProfileLoading)
            {
                Logger.Verbose(
                    "Handling state change from '{0}' to '{1}' for session '{2}' by deferring event context and initializing profile.",
                    stateChangedEventArgs.PreviousState,
                    stateChangedEventArgs.NewState,
                    this.sessionStateModel.SessionId
                );

                // In the loading branch, Metadata is a SessionLogOnMetadataBundle that carries the
                // event context. In the logoff branch, Metadata is itself the context. A Metadata
                // of any other type makes the cast throw.
                var metadata = (SessionLogOnMetadataBundle)stateChangedEventArgs.Metadata;
                var asynchronousableEventContext = metadata.EventContext;

                // The deferral task is registered before the first await, so it is in place by the
                // time control goes back to the raiser.
                var tcs = new TaskCompletionSource<object>();
                asynchronousableEventContext.WaitFor(tcs.Task);

                // InitializeProfileAsync catches only ObjectDisposedException and
                // InvalidOperationException. Any other exception is logged here so that the
                // SetResult below is still reached and the deferred event context is released.
                try
                {
                    await InitializeProfileAsync();
                }
                catch (Exception exception)
                {
                    Logger.Error(
                        "Failed to initialize profile in session '{0}'. See the exception for details.",
                        exception,
                        this.sessionStateModel.SessionId
                    );
                }

                Logger.Verbose(
                    "Handling completion of profile initialization for session '{0}' by declaring session state event context deferral complete.",
                    this.sessionStateModel.SessionId
                );
                
                // Completing with null releases the deferral. Only completion matters, and this
                // line is reached whether initialization succeeded or was logged as failed.
                tcs.SetResult(null);
            }
            else if (stateChangedEventArgs.NewState == UserServicesSessionState.LoggingOff)
            {
                Logger.Verbose(
                    "Handling state change from '{0}' to '{1}' for session '{2}' by deferring event context and flushing profile.",
                    stateChangedEventArgs.PreviousState,
                    stateChangedEventArgs.NewState,
                    this.sessionStateModel.SessionId
                );

                var asynchronousableEventContext = (IAsynchronousableEventContext)stateChangedEventArgs.Metadata;
                var tcs = new TaskCompletionSource<object>();
                asynchronousableEventContext.WaitFor(tcs.Task);

                // FlushProfileAsync has no catch of its own. If a save fails, the exception is
                // logged here so that the SetResult below still runs and the logoff deferral is
                // released.
                try
                {
                    await FlushProfileAsync();
                }
                catch (Exception exception)
                {
                    Logger.Error(
                        "Failed to flush profile in session '{0}'. See the exception for details.",
                        exception,
                        this.sessionStateModel.SessionId
                    );
                }

                Logger.Verbose(
                    "Handling completion of profile flush for session '{0}' by declaring session state event context deferral complete.",
                    this.sessionStateModel.SessionId
                );
                
                // Releases the logoff deferral after all five saves have finished or the failure
                // has been logged.
                tcs.SetResult(null);
            }
            else
            {
                // Every other transition is logged and ignored, and no deferral is taken.
                Logger.Verbose(
                    "Handling state change from '{0}' to '{1}' for session '{2}' by taking no action as the transition does not represent a profile-dependent transition.",
                    stateChangedEventArgs.PreviousState,
                    stateChangedEventArgs.NewState,
                    this.sessionStateModel.SessionId
                );
            }
        }

        /// <summary>
        /// Handles adding a new group by persisting to the profile.
        /// </summary>
        private void OnGroupAdded(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            // Groups added while the profile is loading, such as those added by
            // LoadGroupPreferencesIntoModel, are not written back to the profile they were just
            // read from.
            if (this.sessionStateModel.State == UserServicesSessionState.ProfileLoading)
            {
                return;
            }

            AssertionHelper.NotNull(modelChangedEventArgs, "modelChangedEventArgs");

            var groupId = modelChangedEventArgs.ModelId;
            // A group without a name is saved under its ID. For example, group "g1" with a null
            // Name is saved with display name "g1".
            var displayName = this.groupsModel.GetModel(groupId).Name ?? groupId;

            Logger.Verbose(
                    "Handling addition of group '{0}' with name '{1}' by persisting addition to profile.",
                    groupId,
                    displayName
                );

            // ToEnumerable wraps the single preference so it can be passed to the batch AddGroups
            // call.
            this.preferencesPersistenceManager.AddGroups(new SaveableGroupPreference(groupId, displayName).ToEnumerable());
        }

        /// <summary>
        /// Writes a group removal to the profile. Unlike OnGroupAdded, it has no ProfileLoading
        /// check, so a removal is saved in any session state.
        /// </summary>
        private void OnGroupRemoved(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            AssertionHelper.NotNull(modelChangedEventArgs, "modelChangedEventArgs");

            var groupId = modelChangedEventArgs.ModelId;

            Logger.Verbose(
                    "Handling removal of group '{0}' by persisting removal to profile.",
                    groupId
                );

            this.preferencesPersistenceManager.RemoveGroups(groupId.ToEnumerable());
        }

        /// <summary>
        /// Writes a newly added contact to the profile and takes the display name from the users
        /// model at the time of the event.
        /// </summary>
        private void OnContactAdded(object sender, ContactAddedEventArgs contactAddedEventArgs)
        {
            AssertionHelper.NotNull(contactAddedEventArgs, nameof(contactAddedEventArgs));

            var contactId = contactAddedEventArgs.ContactId;
            // The users model must already hold a model for this contact ID. DisplayName may be
            // null.
            var displayName = this.usersModel.GetModel(contactId).DisplayName;

            Logger.Verbose(
                    "Handling addition of contact '{0}' by persisting addition to profile with display name '{1}'.",
                    contactId,
                    displayName ?? "<none>"
                );

            // The metadata holds a DisplayNameMetadata only when a name is known. A contact with
            // no name is saved with empty metadata, and LoadContactPreferencesIntoModel later
            // reads that back as a null display name.
            var metadata = ((displayName != null) ? new DisplayNameMetadata(displayName).ToEnumerable<IContactMetadata>() : Enumerable.Empty<IContactMetadata>());

            this.preferencesPersistenceManager.AddContacts(new ContactPreference(contactId, metadata).ToEnumerable());
        }

        /// <summary>
        /// Writes a contact removal to the profile. Like OnGroupRemoved, it runs in any session
        /// state.
        /// </summary>
        private void OnContactRemoved(object sender, ContactRemovedEventArgs contactRemovedEventArgs)
        {
            AssertionHelper.NotNull(contactRemovedEventArgs, nameof(contactRemovedEventArgs));

            var contactId = contactRemovedEventArgs.ContactId;

            Logger.Verbose(
                    "Handling removal of contact '{0}' by persisting removal to profile.",
                    contactId
                );

            this.preferencesPersistenceManager.RemoveContacts(contactId.ToEnumerable());
        }

        /// <summary>
        /// Favourites are initialized first and alone. All other profile data is fetched in one
        /// parallel batch, and the session state is checked again after each await. Only
        /// ObjectDisposedException and InvalidOperationException are handled here. Any other
        /// exception goes up to OnSessionStateChanged.
        /// </summary>
        private async Task InitializeProfileAsync()
        {
            try
            {
                await this.favoritesModel.InitializeAsync();

                // The session may have changed state, for example to LoggingOff, while favourites
                // were loading. In that case the rest of the loading is dropped.
                if (this.sessionStateModel.State != UserServicesSessionState.ProfileLoading)
                {
                    Logger.Verbose(
                        "Abandoning initializing profile for session '{0}' after favourites initialization as the session state is now '{1}'.",
                        this.sessionStateModel.SessionId,
                        this.sessionStateModel.State
                    );

                    return;
                }

                var isGroupMessagingSupported = this.sessionStateModel.SupportedModalities.HasFlag(SupportedModalities.GroupChat);
                var isContactMessagingSupported = this.sessionStateModel.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging);
                // Local history access depends on the InstantMessaging flag, the same flag as
                // contact messaging, so both are enabled or disabled together.
                var isLocalHistoryAccessSupported = this.sessionStateModel.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging);

                // The middle argument names the enabled kinds. Both enabled gives "group,
                // contact", only groups gives "group", and neither gives an empty string.
                Logger.Verbose(
                    "Handling completion of initialization of favourites model for session '{0}' by continuing initializing {1} and notification preferences as the supported modalities are '{2}'.",
                    this.sessionStateModel.SessionId,
                    (isGroupMessagingSupported ? "group" : string.Empty) + (isGroupMessagingSupported && isContactMessagingSupported ? ", " : string.Empty) + (isContactMessagingSupported ? "contact" : string.Empty),
                    this.sessionStateModel.SupportedModalities
                );

                // Each task is started here without being awaited, so all fetches run at once. A
                // task for an unsupported modality is left null and never started.
                var groupPreferencesFetchTask = isGroupMessagingSupported ? FetchGroupPreferencesAsync() : null;
                var contactPreferencesFetchTask = isContactMessagingSupported ? FetchContactPreferencesAsync() : null;
                // The dock structure, notification preferences and client preferences are fetched
                // whatever the supported modalities are.
                var dockStructureFetchTask = FetchDockStructureAsync();
                var notificationPreferencesFetchTask = this.notificationsModel.InitializeAsync();
                var clientPreferencesFetchTask = this.clientPreferencesModel.InitializeAsync();
                var openConversationsFetchTask = isLocalHistoryAccessSupported ? this.openConversationsManager.InitializeAsync() : null;
            
                // Task.WhenAll rejects null entries, so each skipped fetch is replaced by a
                // completed task. Group, contact and dock fetches handle their own listed
                // exceptions. A failure in the other three reaches the catch clauses below or the
                // caller.
                await Task.WhenAll(groupPreferencesFetchTask ?? Task.CompletedTask, contactPreferencesFetchTask ?? Task.CompletedTask, notificationPreferencesFetchTask, clientPreferencesFetchTask, dockStructureFetchTask, openConversationsFetchTask ?? Task.CompletedTask);

                // The session is checked again because logoff can begin while the parallel fetch
                // is running. Nothing fetched is loaded into the models in that case.
                if (this.sessionStateModel.State != UserServicesSessionState.ProfileLoading)
                {
                    Logger.Verbose(
                        "Abandoning initializing profile for session '{0}' after preferences fetch as the session state is now '{1}'.",
                        this.sessionStateModel.SessionId,
                        this.sessionStateModel.State
                    );

                    return;
                }

                // Reading Result is safe here because WhenAll has completed every task. A null
                // means the modality was unsupported, not that the fetch failed, since failed
                // fetches return empty collections.
                var groupPreferences   = groupPreferencesFetchTask?.Result;
                var contactPreferences = contactPreferencesFetchTask?.Result;

                Logger.Verbose(
                    "Handling completion of fetch of '{0}' group, '{1}' contact preferences, and dock structure '{2}' by loading into profile.",
                    groupPreferences != null ? groupPreferences.Count().ToString() : "<none>",
                    contactPreferences != null ? contactPreferences.Count().ToString() : "<none>",
                    dockStructureFetchTask.Result
                );

                // Groups and contacts are loaded before the dock structure, which is applied last.
                if (groupPreferences != null)
                    LoadGroupPreferencesIntoModel(groupPreferences);

                if (contactPreferences != null)
                    LoadContactPreferencesIntoModel(contactPreferences);

                // Handle the UI state last (the bit that depends on everything else).
                this.foldersModel.InitializeDockStructure(dockStructureFetchTask.Result);
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                // A failure at any step stops the rest of initialization. Favourites, and anything
                // loaded before the failure, stay in place.
                Logger.Error(
                    "Failed to initialize profile in session '{0}' as the underlying connector has been disposed. See the exception for details.",
                    objectDisposedException,
                    this.sessionStateModel.SessionId
                );
            }
            catch (InvalidOperationException invalidOperationException)
            {
                Logger.Error(
                    "Failed to initialize profile in session '{0}' as the operation was not valid in the current state. See the exception for details.",
                    invalidOperationException,
                    this.sessionStateModel.SessionId
                );
            }
        }

        /// <summary>
        /// Starts all five pending saves together and finishes when all of them complete. If any
        /// save fails, the exception is passed to the caller. Groups and contacts are not in this
        /// list because their changes go to the preferences persistence manager as they happen.
        /// </summary>
        private async Task FlushProfileAsync()
        {
            await Task.WhenAll(new Task[] { 
                this.favoritesModel.SavePendingUpdatesAsync(),
                this.notificationsModel.SavePendingUpdatesAsync(),
                this.clientPreferencesModel.SavePendingUpdatesAsync(),
                this.foldersModel.SavePendingUpdatesAsync(),
                this.openConversationsManager.SavePendingUpdatesAsync()
            });
        }

        private async Task<IEnumerable<IGroupPreference>> FetchGroupPreferencesAsync()
        {
            var preferences = await ExecutePreferencesFetchOperation(() => coupledConnector.Connector.LoadGroupPreferencesAsync(false), "group");
            // A fetch that failed with a handled exception gives null, which becomes an empty
            // sequence. The caller then treats it as a profile with no saved groups.
            return preferences ?? Enumerable.Empty<IGroupPreference>();
        }
        
        private async Task<IEnumerable<IContactPreference>> FetchContactPreferencesAsync()
        {
            var preferences = await ExecutePreferencesFetchOperation(() => coupledConnector.Connector.LoadContactPreferencesAsync(false), "contact");
            // Same fallback as for groups: a failed fetch becomes an empty sequence of contact
            // preferences.
            return preferences ?? Enumerable.Empty<IContactPreference>();
        }

        private async Task<IDockStructure> FetchDockStructureAsync()
        {
            var preferences = await ExecutePreferencesFetchOperation(() => coupledConnector.Connector.LoadDockAsync(false), "dock");
            // A failed dock fetch becomes a dock structure with four empty collections, so
            // InitializeDockStructure receives a non-null value.
            return preferences ?? new DockStructure(Enumerable.Empty<IDockStructureFolderNode>(), Enumerable.Empty<IDockStructureGroup>(), Enumerable.Empty<IDockStructureFilter>(), Enumerable.Empty<IDockStructureContact>());
        }

        /// <summary>
        /// Runs a connector fetch and turns five known exception types into a logged error and a
        /// default result. Any other exception is passed to the caller. The description is placed
        /// in the log text, so "group" produces "Failed to load group preferences...".
        /// </summary>
        private async Task<TPreference> ExecutePreferencesFetchOperation<TPreference>(Func<Task<TPreference>> fetchOperation, string description)
        {
            AssertionHelper.NotNull(fetchOperation, "fetchOperation");
            AssertionHelper.NotNull(description, "description");

            try
            {
                return await fetchOperation();
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                Logger.Error(
                    "Failed to load {0} preferences in session '{1}' as the underlying connector has been disposed. See the exception for details.",
                    objectDisposedException,
                    description,
                    this.sessionStateModel.SessionId
                );
            }
            catch (InvalidOperationException invalidOperationException)
            {
                Logger.Error(
                    "Failed to load {0} preferences in session '{1}' as the operation was not valid in the current state. See the exception for details.",
                    invalidOperationException,
                    description,
                    this.sessionStateModel.SessionId
                );
            }
            catch (NotSupportedException notSupportedException)
            {
                Logger.Error(
                    "Failed to load {0} preferences in session '{1}' as the operation was not supported. See the exception for details.",
                    notSupportedException,
                    description,
                    this.sessionStateModel.SessionId
                );
            }
            catch (PreferencesLoadException preferencesLoadException)
            {
                Logger.Error(
                    "Failed to load {0} preferences in session '{1}'. See the exception for details.",
                    preferencesLoadException,
                    description,
                    this.sessionStateModel.SessionId
                );
            }
            catch (TimeoutException timeoutException)
            {
                Logger.Error(
                    "Failed to load {0} preferences in session '{1}' as the operation timed out. See the exception for details.",
                    timeoutException,
                    description,
                    this.sessionStateModel.SessionId
                );
            }

            // Reached only after a caught exception. For the reference types used here, this is
            // null, which the Fetch methods replace with empty values.
            return default(TPreference);
        }

        /// <summary>
        /// Loads each saved group into the models one at a time. A group that fails is logged and
        /// skipped, and the remaining groups still load.
        /// </summary>
        private void LoadGroupPreferencesIntoModel(IEnumerable<IGroupPreference> groupPreferences)
        {
            AssertionHelper.NotNull(groupPreferences, "groupPreferences");

            foreach (var preference in groupPreferences)
            {
                var groupId = preference.Id;

                // Only the first metadata entry of each type is used. A group with no NameMetadata
                // gets a null name, and one with no LastReadMessageMetadata keeps the default
                // unread state.
                var name = preference.Metadata.OfType<NameMetadata>().FirstOrDefault()?.Name;
                var lastReadMessageId = preference.Metadata.OfType<LastReadMessageMetadata>().FirstOrDefault()?.MessageId;

                Logger.Verbose(
                    "Loading group '{0}' into model with name '{1}' and last read message ID '{2}' in session '{3}'.",
                    groupId,
                    name ?? "<none>",
                    lastReadMessageId != null ? lastReadMessageId.ToString() : "<none>",
                    this.sessionStateModel.SessionId
                );

                try
                {
                    // Each group is added, then given its saved last-read message ID when there is
                    // one, and then joined. These calls run while the state is ProfileLoading, so
                    // OnGroupAdded does not save them back.
                    this.groupsModel.AddGroup(groupId, name);
                    if (lastReadMessageId != null)
                    {
                        this.conversationUnreadCounts.GetModel(groupId).SetInitialLastReadMessageId(lastReadMessageId);
                    }

                    this.groupsModel.JoinGroup(groupId);
                }
                catch (InvalidModelStateException invalidModelStateException)
                {
                    Logger.Error(
                        "Failed to initialize the group preferences for group '{0}' in session '{1}' as an invalid model state was encountered. See the exception for details.",
                        invalidModelStateException,
                        groupId,
                        this.sessionStateModel.SessionId
                    );
                }
            }
        }

        /// <summary>
        /// Loads saved contacts into the contacts and users models and then subscribes the user
        /// info manager to all of their IDs.
        /// </summary>
        private void LoadContactPreferencesIntoModel(IEnumerable<IContactPreference> contactPreferences)
        {
            AssertionHelper.NotNull(contactPreferences, nameof(contactPreferences));

            foreach (var preference in contactPreferences)
            {
                // The display name is taken from the first DisplayNameMetadata, or is null when
                // there is none.
                var contactId = preference.Id;

                var displayName = preference.Metadata.OfType<DisplayNameMetadata>().FirstOrDefault()?.DisplayName;

                Logger.Verbose(
                    "Loading contact '{0}' into model with display name '{1}' in session '{2}'.",
                    contactId,
                    displayName ?? "<none>",
                    sessionStateModel.SessionId
                );
                
                try
                {
                    // The contact is always registered. A user model is created only when none
                    // exists, and the saved display name is applied only to that new model, so an
                    // existing user's name is never replaced with profile data.
                    this.contactsModel.AddContactFromProfile(contactId);

                    if (!this.usersModel.UserExists(contactId))
                    {
                        this.usersModel.AddUser(contactId);

                        if (displayName != null)
                            this.usersModel.GetModel(contactId).UpdateDisplayName(displayName);
                    }
                }
                catch (InvalidModelStateException invalidModelStateException)
                {
                    Logger.Error(
                        "Could not add contact preference '{0}' for session '{1}' as an invalid model state was encountered. See the exception for details.",
                        invalidModelStateException,
                        contactId,
                        this.sessionStateModel.SessionId
                    );
                }
            }

            // Any() is checked before Count(), so an empty sequence is logged as 0.
            Logger.Verbose(
                    "Completing loading of contacts into for session '{0}' by subscribing to '{1}' contacts.",
                    sessionStateModel.SessionId,
                    contactPreferences.Any() ? contactPreferences.Count() : 0
                );

            // The subscription uses the IDs of every saved contact, including any whose addition
            // threw. It is skipped when the sequence is empty.
            if (contactPreferences.Any())
                userInfoManager.Subscribe(contactPreferences.Select(cp => cp.Id));
        }
    }
}
