/*
 * Routes contact changes for the local user either to remote contact services or to an inner
 * contact-group-services provider, choosing per call by reading UcsEnabled. Loading always goes to
 * the inner provider. On the remote path, each contact is handled in turn and its outcome is
 * recorded in a dictionary that is then split into succeeded and failed sets. The inner provider's
 * ContactAdded and ContactRemoved events are re-raised with this instance as sender, but an added
 * event is dropped when the event receival provider reports it as already received. That provider
 * is also handed to each remote add. Handlers are attached in the constructor and stay attached
 * until Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Contacts;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups;

namespace CaldaVex.Core.Ucma.Preferences.Contacts
{
    /// <summary>
    /// Represents a contact preferences provider that handles UCS logic.
    /// </summary>
    internal sealed class UcsContactPreferencesProvider : IContactPreferencesProvider, IDisposable
    {
        #region Fields

        /// <summary>
        /// Used only when UcsEnabled is true, for one add or remove call per contact.
        /// </summary>
        private readonly IRemoteContactServices remoteContactServices;
        /// <summary>
        /// Handles loading and the non-UCS add and remove path, and is the only source of the
        /// events this class re-raises.
        /// </summary>
        private readonly IContactPreferencesProvider contactGroupServicesPreferencesProvider;
        /// <summary>
        /// Only its UcsEnabled flag is read, once per add or remove call, so the path is chosen at
        /// call time rather than at construction.
        /// </summary>
        private readonly IWrappedContactGroupServices wrappedContactGroupServices;
        /// <summary>
        /// This one instance is passed to every remote add and is also consulted in OnContactAdded,
        /// which ties remote adds to the event filtering.
        /// </summary>
        private readonly IEventReceivalProvider<string> addContactEventReceivalProvider;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UcsContactPreferencesProvider"/> class.
        /// </summary>
        /// <param name="remoteContactServices">Remote contact services instance to use.</param>
        /// <param name="contactGroupServicesPreferencesProvider">Contacts preference provider to use.</param>
        /// <param name="wrappedContactGroupServices">Wrapped contact group services instance to use.</param>
        /// <param name="eventReceivalProvider">Event receival provider instance to use.</param>
        /// <exception cref="ArgumentNullException"><paramref name="remoteContactServices" /> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="contactGroupServicesPreferencesProvider" /> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="wrappedContactGroupServices" /> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="eventReceivalProvider" /> is null.</exception>
        public UcsContactPreferencesProvider(IRemoteContactServices remoteContactServices, IContactPreferencesProvider contactGroupServicesPreferencesProvider, IWrappedContactGroupServices wrappedContactGroupServices, IEventReceivalProvider<string> eventReceivalProvider)
        {
            // All checks run before any field is set or handler attached, so a failed construction
            // leaves no subscription on the inner provider.
            AssertionHelper.NotNull(remoteContactServices, "remoteContactServices");
            AssertionHelper.NotNull(contactGroupServicesPreferencesProvider, "contactGroupServicesPreferencesProvider");
            AssertionHelper.NotNull(wrappedContactGroupServices, "wrappedContactGroupServices");
            AssertionHelper.NotNull(eventReceivalProvider, "eventReceivalProvider");

            this.remoteContactServices = remoteContactServices;
            this.contactGroupServicesPreferencesProvider = contactGroupServicesPreferencesProvider;
            this.wrappedContactGroupServices = wrappedContactGroupServices;
            this.addContactEventReceivalProvider = eventReceivalProvider;

            // From here on the inner provider holds a reference to this instance through its
            // handlers, and events are forwarded until Dispose detaches them.
            RegisterEventHandlers();
        }

        #endregion
        #region Events

        /// <summary>
        /// Raised when a contact is added.
        /// </summary>
        public event EventHandler<ContactAddedEventArgs> ContactAdded;

        /// <summary>
        /// Raised when a contact is removed.
        /// </summary>
        public event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Dispose of resources.
        /// </summary>
        public void Dispose()
        {
            // Detaches from the inner provider's events only; the injected services are not
            // disposed here.
            UnregisterEventHandlers();
        }

        #endregion
        #region IContactPreferencesProvider Members

        /// <summary>
        /// Loads contacts.
        /// </summary>
        /// <param name="forceLatest">True to force load the latest data from the underlying provider. False otherwise.</param>
        /// <returns>A task with result containing a list of contacts.</returns>
        public Task<IEnumerable<IContactPreference>> LoadContactsAsync(bool forceLatest)
        {
            // Delegated on both paths, so forceLatest is handled entirely by the inner provider.
            return contactGroupServicesPreferencesProvider.LoadContactsAsync(forceLatest);
        }

        /// <summary>
        /// Adds the specified contacts.
        /// </summary>
        /// <param name="contactsToAdd">Contacts to add.</param>
        /// <returns>Task with result that represents the added contacts result.</returns>
        public async Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contactsToAdd)
        {
            AssertionHelper.NotNull(contactsToAdd, "contactsToAdd");

            // Read once, so the whole batch takes one path even if the flag changes partway
            // through.
            if (wrappedContactGroupServices.UcsEnabled)
            {
                // Count() enumerates contactsToAdd, and the loop below enumerates it again.
                Logger.Verbose("Adding '{0}' contacts via Exchange services as the local user is UCS enabled.", contactsToAdd.Count());

                // Keyed by the contact object. The indexer in AddRemoteContactAsync overwrites, so
                // a contact passed twice keeps only its last outcome.
                var contactStates = new ConcurrentDictionary<IContactPreference, bool>();
                foreach (var contact in contactsToAdd)
                {
                    Logger.Verbose("Adding contact '{0}' via Exchange services as the local user is UCS enabled.", contact);
                    // Awaited one at a time, so remote adds are sequential. An exception type that
                    // AddRemoteContactAsync does not catch ends the loop and the method, and the
                    // contacts after it are not attempted.
                    await AddRemoteContactAsync(contact, contactStates);
                }

                // True entries become the added set and false entries the failed set. For example,
                // with three contacts where the second times out, contacts one and three are added
                // and contact two failed.
                return new AddContactsResult(contactStates.Where(s => s.Value).Select(s => s.Key), contactStates.Where(s => !s.Value).Select(s => s.Key));
            }

            Logger.Verbose("Adding '{0}' contacts via contact group services as the local user is not UCS enabled.", contactsToAdd.Count());
            return await contactGroupServicesPreferencesProvider.AddContactsAsync(contactsToAdd);
        }

        /// <summary>
        /// Removes the specified contacts.
        /// </summary>
        /// <param name="contactIds">Contact Ids to remove.</param>
        /// <returns>Task with result that represents the removed contacts result.</returns>
        public async Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds)
        {
            AssertionHelper.NotNull(contactIds, "contactIds");

            if (wrappedContactGroupServices.UcsEnabled)
            {
                Logger.Verbose("Removing '{0}' contacts via Exchange services as the local user is UCS enabled.", contactIds.Count());

                // Keys are new ContactPreference objects built from each ID with empty metadata,
                // because only IDs are supplied on removal.
                var contactStates = new ConcurrentDictionary<IContactPreference, bool>();
                foreach (var contact in contactIds)
                {
                    Logger.Verbose("Removing contact '{0}' via Exchange services as the local user is UCS enabled.", contact);
                    await RemoveRemoteContactAsync(contact, contactStates);
                }

                // Splits the states the same way as the add path, but the keys carry only the ID.
                return new RemoveContactsResult(contactStates.Where(s => s.Value).Select(s => s.Key), contactStates.Where(s => !s.Value).Select(s => s.Key));
            }

            Logger.Verbose("Removing '{0}' contacts via contact group services as the local user is not UCS enabled.", contactIds.Count());
            return await contactGroupServicesPreferencesProvider.RemoveContactsAsync(contactIds);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Records true after the remote add completes, or false for any of the five caught
        /// exception types. Other exceptions propagate to the caller with nothing recorded for this
        /// contact.
        /// </summary>
        private async Task AddRemoteContactAsync(IContactPreference contact, IDictionary<IContactPreference, bool> contactStates)
        {
            try
            {
                // Takes the first DisplayNameMetadata entry's name, or an empty string when there
                // is none, so the remote call never gets a null display name.
                var displayName = contact.Metadata.OfType<DisplayNameMetadata>().Select(displayNameMetadata => displayNameMetadata.DisplayName).FirstOrDefault() ?? string.Empty;
                // The receival provider is passed alongside the ID and name, and it is the same
                // instance OnContactAdded checks.
                await remoteContactServices.AddContactAsync(contact.Id, displayName, addContactEventReceivalProvider);
                // Set only after the await returns, so a contact is marked succeeded only when the
                // remote call finished without throwing.
                contactStates[contact] = true;
            }
            catch (ArgumentException e)
            {
                Logger.Error("Could not add remote contact '{0}' as the contact ID is not valid. See the exception for details. The operation will be marked as failed.", e, contact);
                contactStates[contact] = false;
            }
            catch (RemoteContactServicesException e)
            {
                Logger.Error("Could not add remote contact '{0}' as an error was encountered on the remote contact services. See the exception for details. The operation will be marked as failed.", e, contact.Id);
                contactStates[contact] = false;
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Could not add remote contact '{0}' as the remote contact services are not in a valid state. See the exception for details. The operation will be marked as failed.", e, contact.Id);
                contactStates[contact] = false;
            }
            catch (OperationCanceledException e)
            {
                Logger.Error("Could not add remote contact '{0}' as the operation was canceled. See the exception for details. The operation will be marked as failed.", e, contact.Id);
                contactStates[contact] = false;
            }
            catch (TimeoutException e)
            {
                Logger.Error("Could not add remote contact '{0}' as the operation timed out. See the exception for details. The operation will be marked as failed.", e, contact.Id);
                contactStates[contact] = false;
            }
        }

        /// <summary>
        /// Takes a contact ID rather than a preference and wraps it in a ContactPreference when
        /// recording the outcome.
        /// </summary>
        private async Task RemoveRemoteContactAsync(string contact, ConcurrentDictionary<IContactPreference, bool> contactStates)
        {
            try
            {
                await remoteContactServices.RemoveContactAsync(contact);
                // TryAdd never replaces an existing equal key, so unlike the add path's indexer, a
                // repeated ID keeps its first recorded outcome.
                contactStates.TryAdd(new ContactPreference(contact, Enumerable.Empty<IContactMetadata>()), true);
            }
            catch (ArgumentException e)
            {
                // Each caught type below records false in the same way, and any uncaught exception
                // leaves this ID unrecorded and escapes to RemoveContactsAsync.
                Logger.Error("Could not remove remote contact '{0}' as the contact ID is not valid. See the exception for details. The operation will be marked as failed.", e, contact);
                contactStates.TryAdd(new ContactPreference(contact, Enumerable.Empty<IContactMetadata>()), false);
            }
            catch (RemoteContactServicesException e)
            {
                Logger.Error("Could not remove remote contact '{0}' as an error was encountered on the remote contact services. See the exception for details. The operation will be marked as failed.", e, contact);
                contactStates.TryAdd(new ContactPreference(contact, Enumerable.Empty<IContactMetadata>()), false);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Could not remove remote contact '{0}' as the remote contact services are not in a valid state. See the exception for details. The operation will be marked as failed.", e, contact);
                contactStates.TryAdd(new ContactPreference(contact, Enumerable.Empty<IContactMetadata>()), false);
            }
            catch (OperationCanceledException e)
            {
                Logger.Error("Could not remove remote contact '{0}' as the operation was canceled. See the exception for details. The operation will be marked as failed.", e, contact);
                contactStates.TryAdd(new ContactPreference(contact, Enumerable.Empty<IContactMetadata>()), false);
            }
            catch (TimeoutException e)
            {
                Logger.Error("Could not remove remote contact '{0}' as the operation timed out. See the exception for details. The operation will be marked as failed.", e, contact);
                contactStates.TryAdd(new ContactPreference(contact, Enumerable.Empty<IContactMetadata>()), false);
            }
        }

        #endregion
        #region Event Handlers

        private void OnContactRemoved(object sender, ContactRemovedEventArgs eventArgs)
        {
            // Removals are re-raised without filtering, using this instance as sender and the
            // inner event's arguments.
            EventUtilities.SafeRaise(this, ref ContactRemoved, eventArgs);
        }

        /// <summary>
        /// Runs for every add reported by the inner provider; NotifyEventReceived decides by the
        /// added contact's ID whether the event is suppressed.
        /// </summary>
        private void OnContactAdded(object sender, ContactAddedEventArgs eventArgs)
        {
            // Check if the contact added event has already been consumed.
            if (addContactEventReceivalProvider.NotifyEventReceived(eventArgs.AddedContact.Id))
            {
                Logger.Verbose("Abandoning propagating contact added event for contact '{0}' as it was not consumed by a UCS operation.", eventArgs.AddedContact.Id);
                return;
            }

            // Propagate the contact added event as it was not consumed by a UCS operation.
            Logger.Verbose("Propagating contact added event for contact '{0}' as it was not consumed by a UCS operation.", eventArgs.AddedContact.Id);
            // Reached only when NotifyEventReceived returned false, and re-raises the original
            // arguments with this instance as sender.
            EventUtilities.SafeRaise(this, ref ContactAdded, eventArgs);
        }

        #endregion
        #region Register/Unregister Event Handlers

        /// <summary>
        /// Called once from the constructor; calling it again would attach each handler a second
        /// time and raise each event twice.
        /// </summary>
        private void RegisterEventHandlers()
        {
            contactGroupServicesPreferencesProvider.ContactAdded += OnContactAdded;
            contactGroupServicesPreferencesProvider.ContactRemoved += OnContactRemoved;
        }

        /// <summary>
        /// Removes the handlers attached in RegisterEventHandlers, so the inner provider no longer
        /// calls into this instance.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            contactGroupServicesPreferencesProvider.ContactAdded -= OnContactAdded;
            contactGroupServicesPreferencesProvider.ContactRemoved -= OnContactRemoved;
        }

        #endregion
    }
}
