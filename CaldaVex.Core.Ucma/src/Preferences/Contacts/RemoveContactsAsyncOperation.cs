/*
 * Removes a set of contacts through contact group services and completes only when every contact
 * has either been confirmed or has failed. DoProcess subscribes to contact group notifications
 * before issuing the deletes, so a confirmation that arrives early is not missed. It then runs all
 * deletes concurrently. A contact counts as removed only when a Delete notification for its Uri
 * arrives, not when DeleteContactAsync returns. Under syncLock, each pending id moves to exactly
 * one of the removed and failed lists. When none are pending, the operation completes with copies
 * of both lists. OnComplete unsubscribes and clears all state, and the base class applies a 30
 * second timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Preferences.Contacts
{
    internal sealed class RemoveContactsAsyncOperation : AbstractTimeoutableAsyncOperation<RemoveContactsResult>
    {
        /// <summary>
        /// Handed to the base class; what happens when it elapses is decided there.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private readonly IWrappedContactGroupServices contactGroupServices;
        /// <summary>
        /// Contacts still awaiting an outcome, keyed case-insensitively by id; an entry leaves on
        /// its first success or failure.
        /// </summary>
        private readonly IDictionary<string, IContactPreference> contacts;
        private readonly List<IContactPreference> removedContacts;
        private readonly List<IContactPreference> failedContacts;

        /// <summary>
        /// Guards the three collections, which are touched both by the delete tasks' failure paths
        /// and by the notification handler.
        /// </summary>
        private readonly object syncLock = new object();

        public RemoveContactsAsyncOperation(IWrappedContactGroupServices contactGroupServices, IEnumerable<IContactPreference> contacts)
            : base(Timeout)
        {
            AssertionHelper.NotNull(contactGroupServices, "contactGroupServices");
            AssertionHelper.NotNull(contacts, "contacts");

            // Completion is only ever triggered by a contact leaving the pending set, so with no
            // contacts the operation could never complete on its own.
            if (!contacts.Any())
                throw new ArgumentException("There must be at least one contact to remove.", "contacts");

            this.contactGroupServices = contactGroupServices;
            // ToDictionary throws ArgumentException when two ids differ only by case, such as
            // "sip:A@x" and "sip:a@x".
            this.contacts = contacts.ToDictionary(contact => contact.Id, contact => contact, StringComparer.OrdinalIgnoreCase);
            
            removedContacts = new List<IContactPreference>();
            failedContacts = new List<IContactPreference>();
        }

        protected override void OnComplete()
        {
            base.OnComplete();

            // Unsubscribing here stops notifications that arrive after completion from reaching a
            // cleared operation.
            contactGroupServices.ContactGroupNotificationReceived -= OnContactGroupNotificationReceived;

            // The result built in TryComplete holds ToList copies, so clearing these lists does
            // not empty it.
            lock (syncLock)
            {
                contacts.Clear();
                failedContacts.Clear();
                removedContacts.Clear();
            }
        }

        protected override async void DoProcess()
        {
            // The subscription is made before any delete is issued, so a Delete notification that
            // arrives before DeleteContactAsync returns is still handled.
            contactGroupServices.ContactGroupNotificationReceived += OnContactGroupNotificationReceived;

            IEnumerable<IContactPreference> pendingContacts;
            lock (syncLock)
            {
                // The snapshot is taken under the lock because a notification can remove entries
                // from the dictionary while it is being read.
                pendingContacts = contacts.Values.ToList();
            }

            Logger.Verbose("Beginning processing of operation to remove '{0}' contacts '{1}' via contact group services.", pendingContacts.Count(), string.Join(", ", pendingContacts));

            // Waiting on all the calls does not finish the operation; completion comes only from
            // TryComplete once nothing is pending.
            await Task.WhenAll(pendingContacts.Select(TryRemoveContactAsync));
        }

        private async Task TryRemoveContactAsync(IContactPreference contact)
        {
            try
            {
                Logger.Verbose("Removing contact '{0}' via contact group services.", contact);

                // A normal return is not recorded as success; the contact stays pending until its
                // Delete notification arrives or the timeout ends the operation.
                await contactGroupServices.DeleteContactAsync(contact.Id);
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to remove contact with URI '{0}'. See the exception for details.", exception, contact.Id);
                // Each caught exception type is handled the same way, by logging it and moving the
                // contact to the failed list. Other exception types are not caught here.
                TryAddFailedContact(contact.Id);
            }
            catch (ArgumentException exception)
            {
                Logger.Error("Failed to remove contact with URI '{0}'. See the exception for details.", exception, contact.Id);
                TryAddFailedContact(contact.Id);
            }
            catch (WrappedPublishSubscribeException exception)
            {
                Logger.Error("Failed to remove contact with URI '{0}' as the request was rejected by the contact group services. See the exception for details.", exception, contact.Id);
                TryAddFailedContact(contact.Id);
            }
            catch (WrappedOperationFailureException exception)
            {
                Logger.Error("Failed to remove contact with URI '{0}' as the contact group services operation failed. See the exception for details.", exception, contact.Id);
                TryAddFailedContact(contact.Id);
            }
            catch (WrappedRealTimeException exception)
            {
                Logger.Error("Failed to remove contact with URI '{0}' as the contact group services operation failed. See the exception for details.", exception, contact.Id);
                TryAddFailedContact(contact.Id);
            }
        }

        private void TryAddFailedContact(string id)
        {
            lock (syncLock)
            {
                IContactPreference contact;
                // Ids that are no longer pending are ignored, so the first outcome wins. For
                // example, a failure reported after the Delete notification has already marked the
                // contact removed changes nothing.
                if (!contacts.TryGetValue(id, out contact))
                {
                    Logger.Verbose("Ignoring declaration of failed removal of contact '{0}' via contact group services as the contact is not marked as pending.", id);
                    return;
                }

                Logger.Verbose("Declaring removal of contact '{0}' via contact group services as failed. There will be '{1}' failed contacts and '{2}' succeeded contacts.", id, failedContacts.Count + 1, removedContacts.Count);

                // The id is removed before TryComplete runs so that the pending count can reach
                // zero.
                contacts.Remove(id);

                failedContacts.Add(contact);

                // Called while still holding syncLock, which TryComplete relies on for consistent
                // counts.
                TryComplete();
            }
        }

        private void TryAddRemovedContact(string id)
        {
            lock (syncLock)
            {
                IContactPreference contact;
                // Notifications can name contacts that this operation never asked to remove; those
                // ids are not pending and are skipped.
                if (!contacts.TryGetValue(id, out contact))
                {
                    Logger.Verbose("Ignoring declaration of successful removal of contact '{0}' via contact group services as the contact is not marked as pending.", id);
                    return;
                }

                Logger.Verbose("Declaring removal of contact '{0}' via contact group services as completed. There will be '{1}' failed contacts and '{2}' succeeded contacts.", id, failedContacts.Count, removedContacts.Count + 1);

                contacts.Remove(id);

                removedContacts.Add(contact);

                TryComplete();
            }
        }

        /// <summary>
        /// Must run under syncLock. For three contacts, after two Delete notifications and one
        /// failure the pending count is zero, and the result lists two removed and one failed.
        /// </summary>
        private void TryComplete()
        {
            if (contacts.Count > 0)
            {
                Logger.Verbose("Abandoning declaring processing of operation to remove '{0}' contacts via contact group services as complete as there are '{1}' pending contacts '{2}'.", removedContacts.Count + failedContacts.Count + contacts.Count, contacts.Count, contacts.Any() ? string.Join(", ", contacts.Values) : "<none>");
            }
            else
            {
                Logger.Verbose("Declaring processing of operation to remove '{0}' contacts via contact group services as complete as there are '{1}' failed contacts '{2}' and '{3}' succeeded contacts '{4}'.", removedContacts.Count + failedContacts.Count, failedContacts.Count, failedContacts.Any() ? string.Join(", ", failedContacts) : "<none>", removedContacts.Count, removedContacts.Any() ? string.Join(", ", removedContacts) : "<none>");

                CompleteWithResult(new RemoveContactsResult(removedContacts.ToList(), failedContacts.ToList()));
            }
        }

        private void OnContactGroupNotificationReceived(object sender, WrappedContactGroupNotificationEventArgs contactGroupNotificationEventArgs)
        {
            Logger.Verbose("Processing contact group notification with '{0}' notifications by attempting to mark pending contact removals as completed.", contactGroupNotificationEventArgs.Contacts.Count());

            // Only Delete operations are considered. Their Item.Uri must match a pending id apart
            // from letter case, so a Uri written in another form stays pending.
            foreach (var notification in contactGroupNotificationEventArgs.Contacts.Where(notification => notification.Operation == WrappedPublishOperation.Delete))
            {
                Logger.Verbose("Processing delete notification for item '{0}' by attemptping to mark a pending contact removal as completed.", notification.Item.Uri);

                TryAddRemovedContact(notification.Item.Uri);
            }
        }
    }
}
