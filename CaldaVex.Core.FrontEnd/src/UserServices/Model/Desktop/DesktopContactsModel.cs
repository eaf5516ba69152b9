using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Desktop
{
    /// <summary>
    /// Provides an implementation of <see cref="IDesktopContactsModel"/> which provides access and
    /// control over the desktop contacts for the current session as they are known to the user services.
    /// </summary>
    internal sealed class DesktopContactsModel : IDesktopContactsModel
    {
        /// <summary>
        /// Stores the connector for the connection to the user services which is used to retrieve the
        /// desktop contacts from the server.
        /// </summary>
        private readonly IConnector connector;

        /// <summary>
        /// Stores a reference to the model used to query the current session state.
        /// </summary>
        private readonly ISessionStateModel sessionStateModel;

        /// <summary>
        /// Collections which contains the desktop contact user objects.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<String> desktopContactUserIds;

        /// <summary>
        /// Collections which contains the delta for any added contacts.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<String> addedContactUserIdsDelta;

        /// <summary>
        /// Collections which contains the delta for any removed contacts.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<String> removedContactUserIdsDelta;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesktopContactsModel"/> type.
        /// </summary>
        /// <param name="connector">The connector to use to query the user services for the desktop contacts.</param>
        /// <param name="sessionStateModel">The model to use to query the current state of the session.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="sessionStateModel"/> is <see langword="null"/>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="connector"/> is <see langword="null"/>.</para>
        /// </exception>
        public DesktopContactsModel(IConnector connector, ISessionStateModel sessionStateModel)
        {
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");

            this.connector = connector;
            this.sessionStateModel = sessionStateModel;

            // Subscribed in the constructor and removed again only in Dispose, so an instance that
            // is never disposed stays referenced by the connector.
            this.connector.ContactAdded += OnConnectorContactAdded;
            this.connector.ContactRemoved += OnConnectorContactRemoved;

            // Loading is driven only by the ProfileLoading state, not by the constructor.
            this.sessionStateModel.StateChanged += OnSessionStateChanged;

            // All three sets use the same ignore-case comparer so that matching the deltas against
            // the contacts agrees on case.
            desktopContactUserIds = new System.Collections.Generic.HashSet<String>(StringComparer.OrdinalIgnoreCase);
            addedContactUserIdsDelta = new System.Collections.Generic.HashSet<String>(StringComparer.OrdinalIgnoreCase);
            removedContactUserIdsDelta = new System.Collections.Generic.HashSet<String>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Event signalled when the delta for the model has been updated to reflect changes to
        /// the model.
        /// </summary>
        public event EventHandler<EventArgs> DeltaChanged;

        /// <summary>
        /// Disposes any resources associated with this instance.
        /// </summary>
        public void Dispose()
        {
            connector.ContactAdded -= OnConnectorContactAdded;
            connector.ContactRemoved -= OnConnectorContactRemoved;

            sessionStateModel.StateChanged -= OnSessionStateChanged;
        }

        /// <summary>
        /// Represents whether a desktop contact exists in the collection with the specified user ID.
        /// </summary>
        /// <param name="userId">The unique user identifier to query for.</param>
        /// <returns>Returns <see langword="true"/> if a contact exists in this collection
        /// for the given User ID; <see langword="false"/> otherwise.</returns>
        public bool ContactExists(String userId)
        {
            // Matches without regard to case.
            return desktopContactUserIds.Contains(userId);
        }

        /// <summary>
        /// Retrieves the collection of changes from the desktop contact model and returns the 2 User ID collections (added and removed).
        /// After the method is called, the lists are cleared.
        /// </summary>
        /// <returns>The <see cref="DesktopContactsUpdate"/> holding the changes in the model.</returns>
        /// <remarks>
        /// This flushing of the delta must be done in the same order, one after the other-
        /// In other words, once a flush the delta to persist; the delta should be applied without interruption
        /// (to other changes to the model)
        /// Otherwise, inconsistencies will likely occur.
        /// </remarks>
        public Protocol.Model.Preferences.DesktopContactsUpdate FlushDelta()
        {
            // The deltas are copied to lists before being cleared; otherwise the update would hold
            // the live sets and be emptied straight afterwards.
            var result = new Protocol.Model.Preferences.DesktopContactsUpdate(addedContactUserIdsDelta.ToList(), removedContactUserIdsDelta.ToList());
            // Once cleared, the only way to undo a failed send is to pass the returned update back
            // to RevertContactDelta.
            addedContactUserIdsDelta.Clear();
            removedContactUserIdsDelta.Clear();

            return result;
        }

        /// <summary>
        /// Retrieves the contacts known to the desktop contacts model.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{String}"/> of <see cref="String"/>s .</returns>
        public System.Collections.Generic.IEnumerable<String> GetContacts()
        {
            // The live set is returned, so changes arriving from the connector during an
            // enumeration will make it throw.
            return desktopContactUserIds;
        }

        /// <summary>
        /// Reverts any add or remove operations since the last <see cref="FlushDelta"/>.
        /// </summary>
        public void RevertDelta()
        {
            // Since we are reverting, the previously removed contacts must now be added. We do not need
            // to apply the removed contacts delta since removals only exist in the back-end and will not have
            // been persisted.
            addedContactUserIdsDelta.UnionWith(desktopContactUserIds);
        }

        /// <summary>
        /// Reverts the delta based on the provided changes to the model.
        /// </summary>
        /// <param name="changes">The changes that should be applied to the current set of contacts in the model.</param>
        /// <remarks>
        /// When a contact addition or deletion is detected; we must remove the same contact from the server.
        /// When a contact is removed from the server; we must re-add the contact within the model, but, since
        /// we are rebuilding the model, we must remove the contact from the list of items to remove on the next sync.
        /// </remarks>
        public void RevertContactDelta(Protocol.Model.Preferences.DesktopContactsUpdate changes)
        {
            if (changes.AddedContacts != null)
            {
                // Re-queues an add only if the contact is still present; one removed since the
                // flush is left out so it is not restored on the server.
                foreach (var added in changes.AddedContacts.Where(k => desktopContactUserIds.Contains(k))) //still exists in the delta only
                {
                    addedContactUserIdsDelta.Add(added);
                }
            }

            if (changes.RemovedContacts != null)
            {
                // Re-queues a removal only if the contact has not been added back since the flush.
                foreach (var removed in changes.RemovedContacts.Where(r => !desktopContactUserIds.Contains(r))) //the item no longer exists
                {
                    removedContactUserIdsDelta.Add(removed);
                }
            }
        }

        /// <summary>
        /// Initializes the desktop contacts model. This is performed after the connection to the user
        /// services has been established and the session is logged in.
        /// </summary>
        /// <returns>A <see cref="Task"/> which will initialize the desktop contacts model.</returns>
        private async Task InitializeAsync()
        {
            // Fetch failures come back as an empty sequence, so initialisation always finishes and
            // the deferral below is always released for those exceptions.
            var contactPreferences = await FetchDesktopContactsAsync();

            Logger.Verbose("Handling completion of fetch of '{0}' desktop contact preferences by loading into profile.",
                contactPreferences.Count());

            // Each loaded contact goes through AddContact, so the whole loaded list also lands in
            // the added delta and raises DeltaChanged once per contact.
            LoadDesktopContactsIntoModel(contactPreferences);
        }

        /// <summary>
        /// Gets the desktop contacts via the <see cref="connector"/>.
        /// </summary>
        /// <returns>A <see cref="Task"/> which will get the desktop contacts.</returns>
        private async Task<System.Collections.Generic.IEnumerable<IContactPreference>> FetchDesktopContactsAsync()
        {
            System.Collections.Generic.IEnumerable<IContactPreference> contactPreferences;

            try
            {
                // Only the exception types caught below are turned into an empty result; any other
                // exception propagates to the session state handler.
                contactPreferences = await connector.LoadContactPreferencesAsync(false);
            }
            catch (ObjectDisposedException exception)
            {
                Logger.Error(
                    "Failed to load the desktop contacts in session '{0}' as the underlying " +
                    "connector has been disposed. See the exception for details.", exception, sessionStateModel.SessionId);
                contactPreferences = Enumerable.Empty<IContactPreference>();
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error(
                    "Failed to load the desktop contacts in session '{0}' as the operation could not be " +
                    "performed in the current state. See the exception for details.", exception, sessionStateModel.SessionId);
                contactPreferences = Enumerable.Empty<IContactPreference>();
            }
            catch (NotSupportedException exception)
            {
                Logger.Error(
                    "Failed to load the desktop contacts in session '{0}' as the operation is not supported. " +
                    "See the exception for details.", exception, sessionStateModel.SessionId);
                contactPreferences = Enumerable.Empty<IContactPreference>();
            }
            catch (PreferencesLoadException exception)
            {
                Logger.Error(
                    "Failed to load desktop contacts in session '{0}'. See the exception for details.", exception, sessionStateModel.SessionId);
                contactPreferences = Enumerable.Empty<IContactPreference>();
            }
            catch (TimeoutException exception)
            {
                Logger.Error(
                    "Failed to load desktop contacts in session '{0}' as the operation timed out. See the exception for details.", exception, sessionStateModel.SessionId);
                contactPreferences = Enumerable.Empty<IContactPreference>();
            }

            return contactPreferences;
        }

        /// <summary>
        /// Loads the desktop contacts represented by the specified collection of preferences into
        /// the model.
        /// </summary>
        /// <param name="contactPreferences">The collection of contact preferences for the desktop
        /// contacts to load into the model.</param>
        /// <exception cref="ArgumentNullException"><paramref name="contactPreferences"/> is <see langword="null"/>.</exception>
        private void LoadDesktopContactsIntoModel(System.Collections.Generic.IEnumerable<IContactPreference> contactPreferences)
        {
            AssertionHelper.NotNull(contactPreferences, "contactPreferences");

            foreach (var contactPreference in contactPreferences)
            {
                try
                {
                    // AddContact does not throw this exception for duplicates, so one bad entry
                    // only skips that entry and the loop carries on.
                    AddContact(contactPreference.Id);
                }
                catch (InvalidModelStateException exception)
                {
                    Logger.Error("Could not add desktop contacts '{0}' for session '{1}' as an invalid model state was encountered. See the exception for details.",
                        exception, contactPreference.Id);
                }
            }
        }

        /// <summary>
        /// Adds a contact for the specified user.
        /// </summary>
        /// <param name="userId">The unique user identifier for the contact we are adding.</param>
        private void AddContact(String userId)
        {
            // A duplicate is only logged and then still goes through the delta steps below.
            if(desktopContactUserIds.Contains(userId))
            {
                Logger.Verbose("Ignoring adding user '{0}' from the desktop contacts list as the user is already a member", userId);
            }

            desktopContactUserIds.Add(userId);

            // In the case that we removed a contact (which must have existed because of how we revert) we should remove it from the list of things to delete
            // We do not want to re-add a contact merely because we removed it then re-added it before any updates were sent to the server.
            if (!removedContactUserIdsDelta.Remove(userId))
            {
                addedContactUserIdsDelta.Add(userId);
            }

            EventUtilities.SafeRaise(this, DeltaChanged, EventArgs.Empty);
        }

        /// <summary>
        /// Removes a contact for the specified user.
        /// </summary>
        /// <param name="userId">The unique user identifier for the contact we are removing.</param>
        private void RemoveContact(String userId)
        {
            // A missing user is only logged; the delta handling below still runs.
            if (!desktopContactUserIds.Contains(userId))
            {
                Logger.Verbose("Ignoring removal of user '{0}' from the desktop contacts list as the user is not a member", userId);
            }

            desktopContactUserIds.Remove(userId);

            // In the case that we added a contact (which must have existed because of how we revert) we should remove it from the list of things to add
            // We do not want to add or remove a contact merely because we added it then removed it before any updates were sent to the server.
            if (!addedContactUserIdsDelta.Remove(userId))
            {
                removedContactUserIdsDelta.Add(userId);
            }

            EventUtilities.SafeRaise(this, DeltaChanged, EventArgs.Empty);
        }
        /// <summary>
        /// Handles the <see cref="IConnector.ContactAdded"/> event in order to add the contact to the desktop contact model.
        /// </summary>
        /// <param name="sender">Set to the sender of the event.</param>
        /// <param name="contactAddedEventArgs">The event args.</param>
        private void OnConnectorContactAdded(object sender, ContactAddedEventArgs contactAddedEventArgs)
        {
            var userId = contactAddedEventArgs.AddedContact.Id;
            Logger.Verbose("Handling addition of desktop contact '{0}' added by updating the model", userId);

            // Uses the same ID as the log line above; the add is recorded in the delta exactly
            // like a local change.
            AddContact(contactAddedEventArgs.AddedContact.Id);
        }

        /// <summary>
        /// Handles the <see cref="IConnector.ContactRemoved"/> event in order to remove the contact from the desktop contact model.
        /// </summary>
        /// <param name="sender">Set to the sender of the event.</param>
        /// <param name="contactRemovedEventArgs">The event args.</param>
        private void OnConnectorContactRemoved(object sender, ContactRemovedEventArgs contactRemovedEventArgs)
        {
            var userId = contactRemovedEventArgs.RemovedContact.Id;
            Logger.Verbose("Handling removal of desktop contact '{0}' removed by updating the model", userId);

            RemoveContact(userId);
        }

        /// <summary>
        /// Handles the <see cref="ISessionStateModel.StateChanged"/> event in order to initialize the model
        /// when the back-end session is logged-in and the profile is loading.
        /// </summary>
        /// <param name="sender">Set to the sender of the event.</param>
        /// <param name="stateChangedEventArgs">The <see cref="StateChangedEventArgs{UserServicesSessionState}"/> for the event.</param>
        private async void OnSessionStateChanged(object sender, StateChangedEventArgs<UserServicesSessionState> stateChangedEventArgs)
        {
            // Only the ProfileLoading transition triggers a load; every other transition is
            // ignored.
            if (stateChangedEventArgs.NewState != UserServicesSessionState.ProfileLoading)
            {
                Logger.Verbose(
                    "Handling state change from '{0}' to '{1}' for session '{2}' by taking no action as " +
                    "the transition does not represent a desktop entities-dependent transition.", stateChangedEventArgs.PreviousState,
                    stateChangedEventArgs.NewState, sessionStateModel.SessionId);
                return;
            }

            Logger.Verbose(
                "Handling state change from '{0}' to '{1}' for session '{2}' by deferring event context and loading " +
                "desktop contacts.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.NewState, sessionStateModel.SessionId);

            // The cast assumes ProfileLoading always carries SessionLogOnMetadataBundle metadata;
            // any other metadata throws here.
            var eventContext = ((SessionLogOnMetadataBundle) stateChangedEventArgs.Metadata).EventContext;
            var taskCompletionSource = new TaskCompletionSource<Object>();
            // The deferral is registered before the first await, so the session's event context
            // waits for the contacts load before moving on.
            eventContext.WaitFor(taskCompletionSource.Task);

            // This handler is async void, so an exception from here is not observed by the event
            // raiser; the completion source is still set when initialization ends.
            try
            {
                await InitializeAsync();

                Logger.Verbose(
                    "Handling completion of initialization of desktop contacts for session '{0}' by declaring session state " +
                    "event context deferral complete.", sessionStateModel.SessionId);
            }
            finally
            {
                // Releases the deferral once initialization of the model has ended.
                taskCompletionSource.SetResult(null);
            }
        }
    }
}
