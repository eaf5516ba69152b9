using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Preferences.Contacts
{
    /// <summary>
    /// An operation to add multiple contacts to the contact group services.
    /// </summary>
    sealed class AddContactsAsyncOperation : AbstractTimeoutableAsyncOperation<AddContactsResult>
    {
        /// <summary>
        /// The time to allow the operation to complete by default before timing out.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The contact group services to add contacts to.
        /// </summary>
        private readonly IWrappedContactGroupServices contactGroupServices;

        /// <summary>
        /// The contacts which should be added but have not yet succeeded or failed adding.
        /// </summary>
        private readonly IDictionary<string, IContactPreference> contacts;

        /// <summary>
        /// The contacts which have succeeded being added.
        /// </summary>
        private readonly IList<IContactPreference> addedContacts;

        /// <summary>
        /// The contacts which have failed to be added.
        /// </summary>
        private readonly IList<IContactPreference> failedContacts;

        /// <summary>
        /// Provides a means of receiving added contact notifications from an extension data event manager.
        /// </summary>
        private readonly IEventReceivalProvider<string> eventReceivalProvider;

        /// <summary>
        /// An object used to synchronise access between concurrent execution of logic.
        /// </summary>
        private readonly object syncLock = new object();

        /// <summary>
        /// Initializes an instance of the <see cref="AddContactsAsyncOperation"/> type.
        /// </summary>
        /// <param name="contactGroupServices">
        /// The contact group services to add contacts to.
        /// </param>
        /// <param name="contacts">
        /// The contacts to add to the contact group services.
        /// </param>
        /// <param name="eventReceivalProvider">
        /// Provides a means of receiving added contact notifications from an extension data event manager.
        /// </param>
        public AddContactsAsyncOperation(
            IWrappedContactGroupServices contactGroupServices,
            IEnumerable<IContactPreference> contacts,
            IEventReceivalProvider<string> eventReceivalProvider) : base(Timeout)
        {
            AssertionHelper.NotNull(contactGroupServices, nameof(contactGroupServices));
            AssertionHelper.NotNull(contacts, nameof(contacts));
            AssertionHelper.NotNull(eventReceivalProvider, nameof(eventReceivalProvider));
            this.contactGroupServices = contactGroupServices;
            // The dictionary built below throws ArgumentException if two contacts normalise to
            // identifiers that differ only in case. Contacts with ids rejected by
            // NormalizeAndValidate never enter the pending set.
            this.eventReceivalProvider = eventReceivalProvider;

            // Use a case-insensitive dictionary as contact identifiers are not case-sensitive therein
            this.contacts = contacts.ToDictionary(preference => ChatIdHelper.NormalizeAndValidate(preference.Id, ChatType.Private), StringComparer.OrdinalIgnoreCase);
            this.addedContacts = new List<IContactPreference>();
            this.failedContacts = new List<IContactPreference>();
        }

        #region Implementation of AbstractAsyncOperation

        /// <summary>
        /// Called when the operation has completed.
        /// </summary>
        protected override void OnComplete()
        {
            base.OnComplete();
            // Unsubscribing here means notifications arriving after completion, including after a
            // timeout, no longer reach this operation.
            this.eventReceivalProvider.EventReceived -= this.OnContactAddedNotificationReceived;

            // Clearing the lists is safe because TryComplete hands the result copies of them, not
            // the lists themselves.
            lock (this.syncLock)
            {
                this.contacts.Clear();
                this.addedContacts.Clear();
                this.failedContacts.Clear();
            }
        }

        /// <summary>
        /// Processes the operation.
        /// </summary>
        protected override async void DoProcess()
        {
            // Subscribe before any add is issued, so that a confirmation arriving before
            // AddContactAsync returns is not missed.
            this.eventReceivalProvider.EventReceived += this.OnContactAddedNotificationReceived;

            // Copy the contacts because we do not want the exception checked semantics of enumeration
            // over the list affected by subsequent result-handling logic which may occur.
            IEnumerable<IContactPreference> contactsCopy;
            lock (this.syncLock)
            {
                // Take the snapshot under the lock because TryAddFailedContact and
                // TryAddAddedContact remove entries from the dictionary concurrently.
                contactsCopy = this.contacts.Values.ToList();
                if (this.contacts.Count == 0)
                {
                    this.TryComplete();
                }
            }

            Logger.Verbose(
                "Beginning processing of operation to add '{0}' contacts '{1}' via contact group services.",
                contactsCopy.Count(), string.Join(", ", contactsCopy));

            // Copy the contacts as it is possible that synchronously failed contacts will be handled synchronously
            // affecting the enumeration until the next time a contact calls 'SubscribeAsync' and relinquishes control.
            await Task.WhenAll(contactsCopy.Select(this.TryAddContactAsync));
        }

        #endregion // Implementation of AbstractAsyncOperation

        /// <summary>
        /// Tries to add the specified <paramref name="contact"/> to contact group services.
        /// </summary>
        private async Task TryAddContactAsync(IContactPreference contact)
        {
            try
            {
                // Use any display name available as default...
                var displayName = contact.Metadata.OfType<DisplayNameMetadata>()
                    .Select(nameMetadata => nameMetadata.DisplayName)
                    .FirstOrDefault() ?? string.Empty;

                Logger.Verbose(
                    "Adding contact '{0}' via contact group services with resolved display name '{1}'.",
                    contact, displayName);

                // A normal return only means the request was accepted. The contact stays pending
                // until a matching notification arrives. If none arrives, the timeout decides the
                // result.
                await this.contactGroupServices.AddContactAsync(
                    contact.Id, displayName, isSubscribed: true, contactData: string.Empty, contactExtension: string.Empty,
                    groupIds: new[] { 1 });
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error(
                    "Failed to add contact with URI '{0}'. See the exception for details.", exception, contact.Id);

                // Exceptions not caught below escape this task and are not recorded as failed
                // contacts.
                this.TryAddFailedContact(contact.Id);
            }
            catch (ArgumentException exception)
            {
                Logger.Error(
                    "Failed to add contact with URI '{0}'. See the exception for details.", exception, contact.Id);

                this.TryAddFailedContact(contact.Id);
            }
            catch (WrappedPublishSubscribeException exception)
            {
                Logger.Error(
                    "Failed to add contact with URI '{0}' as the request was rejected by the contact group services. See the exception for details.",
                    exception, contact.Id);
                this.TryAddFailedContact(contact.Id);
            }
            catch (WrappedOperationFailureException exception)
            {
                Logger.Error(
                    "Failed to add contact with URI '{0}' as the contact group services operation failed. See the exception for details.",
                    exception, contact.Id);
                this.TryAddFailedContact(contact.Id);
            }
            catch (WrappedRealTimeException exception)
            {
                // Must be below WrappedOperationFailureException
                Logger.Error(
                    "Failed to add contact with URI '{0}' as the contact group services operation failed. See the exception for details.",
                    exception, contact.Id);
                this.TryAddFailedContact(contact.Id);
            }
        }

        /// <summary>
        /// Tries to declare the addition of the specified <paramref name="id"/> as successful.
        /// </summary>
        private void TryAddAddedContact(string id)
        {
            lock (this.syncLock)
            {
                IContactPreference preference;
                // This only acts if the identifier is still pending, so a contact is resolved at
                // most once. A repeated notification, or a failure after success, is only logged.
                if (this.contacts.TryGetValue(id, out preference))
                {
                    // Case should no longer be relevant as we are obtaining a reference to the stored and validated identifier.
                    Logger.Verbose(
                        "Declaring addition of contact '{0}' via contact group services as completed. There will be '{1}' failed contacts and '{2}' succeeded contacts.",
                        id, this.failedContacts.Count, this.addedContacts.Count + 1);

                    this.contacts.Remove(id);
                    this.addedContacts.Add(preference);
                    // This is called under the lock, so only the call that empties the pending set
                    // builds the result.
                    this.TryComplete();
                }
                else
                {
                    Logger.Verbose(
                        "Ignoring declaration of successful addition of contact '{0}' via contact group services as the contact is not marked as pending.",
                        id);
                }
            }
        }

        /// <summary>
        /// Tries to declare the addition of the specified <paramref name="id"/> as failed.
        /// </summary>
        private void TryAddFailedContact(string id)
        {
            lock (this.syncLock)
            {
                IContactPreference preference;
                // Failures raised synchronously during the initial enumeration land here. The
                // snapshot taken in DoProcess keeps them from disturbing that enumeration.
                if (this.contacts.TryGetValue(id, out preference))
                {
                    Logger.Verbose(
                        "Declaring addition of contact '{0}' via contact group services as failed. There will be '{1}' failed contacts and '{2}' succeeded contacts.",
                        id, this.failedContacts.Count + 1, this.addedContacts.Count);

                    this.contacts.Remove(id);
                    this.failedContacts.Add(preference);
                    this.TryComplete();
                }
                else
                {
                    Logger.Verbose(
                        "Ignoring declaration of failed addition of contact '{0}' via contact group services as the contact is not marked as pending.",
                        id);
                }
            }
        }

        /// <summary>
        /// Tries to complete the operation.
        /// </summary>
        private void TryComplete()
        {
            // The operation completes only once every contact has been moved to either the added
            // or the failed list.
            if (this.contacts.Count != 0)
            {
                Logger.Verbose(
                    "Abandoning declaring processing of operation to add '{0}' contacts via contact group services as complete as there are '{1}' pending contacts '{2}'.",
                    this.addedContacts.Count + this.failedContacts.Count + this.contacts.Count,
                    this.contacts.Count, this.contacts.Any() ? string.Join(", ", this.contacts.Keys) : "<none>");
                return;
            }

            Logger.Verbose(
                "Declaring processing of operation to add '{0}' contacts via contact group services as complete as there are '{1}' failed contacts '{2}' and '{3}' succeeded contacts '{4}'.",
                this.addedContacts.Count + this.failedContacts.Count, this.failedContacts.Count,
                this.failedContacts.Any() ? string.Join(", ", this.failedContacts) : "<none>",
                this.addedContacts.Count,
                this.addedContacts.Any() ? string.Join(", ", this.addedContacts) : "<none>");

            // Copy the lists in case a synchronously failed contact addition test amends the lists.
            this.CompleteWithResult(new AddContactsResult(
                this.addedContacts.ToList(), this.failedContacts.ToList()));
        }

        /// <summary>
        /// Invoked when a contact added notification has been received.
        /// </summary>
        private void OnContactAddedNotificationReceived(
            object sender, ConsumableEventArgs<string> consumableEventArgs)
        {
            lock (this.syncLock)
            {
                // The lookup is case-insensitive, so a notification whose case differs from the
                // requested identifier still matches.
                if (!this.contacts.ContainsKey(consumableEventArgs.EventData))
                {
                    Logger.Verbose(
                        "Ignoring notification of added contact '{0}' as the contact addition is not pending. There are '{1}' pending contacts '{2}'.",
                        consumableEventArgs.EventData, this.contacts.Count, string.Join(", ", this.contacts.Keys));
                    return;
                }
            }

            // The lock is released before marking the contact, and TryAddAddedContact checks
            // again, so a failure recorded in between only causes the success to be ignored.
            Logger.Verbose(
                "Consuming notification of added contact '{0}' as the contact addition is pending. The addition will be marked as completed.",
                consumableEventArgs.EventData);
            // The notification is marked consumed only when it belongs to a pending contact of
            // this operation. Other notifications are left for other receivers.
            consumableEventArgs.Consumed = true;
            this.TryAddAddedContact(consumableEventArgs.EventData);
        }
    }
}
