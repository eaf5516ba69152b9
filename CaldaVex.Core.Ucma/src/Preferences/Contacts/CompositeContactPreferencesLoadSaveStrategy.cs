/*
 * Combines two contact preference providers, one backed by contact group services and one by the
 * contact preferences label, behind one strategy. Loads and change notifications come only from
 * the contact group services provider, and notifications are re-raised with this strategy as
 * sender. Adds and removes run against both providers concurrently, and a contact counts as
 * succeeded only if both providers report it so. A provider that fails with a preferences conflict
 * is treated as having succeeded for every contact, so the other provider alone decides. The
 * constructor subscribes to the contact group services events and Dispose unsubscribes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Preferences.Contacts
{
    /// <summary>
    /// Load/save strategy only concerned with contacts which executes against a collection of preference providers.
    /// </summary>
    sealed class CompositeContactPreferencesLoadSaveStrategy : IContactPreferencesLoadSaveStrategy
    {
        /// <summary>
        /// A provider of contact preferences which should be loaded from and saved to contact group services.
        /// </summary>
        private readonly IContactPreferencesProvider contactGroupServicesPreferencesProvider;

        /// <summary>
        /// A provider of contact preferences which should be loaded from and saved to the contact preferences label.
        /// </summary>
        private readonly IContactPreferencesProvider contactPreferencesLabelPreferencesProvider;

        /// <summary>
        /// Initialises an instance of the <see cref="CompositeContactPreferencesLoadSaveStrategy"/> type.
        /// </summary>
        /// <param name="contactGroupServicesPreferencesProvider">
        /// A provider of user preferences which should be loaded from and saved to contact group services.
        /// </param>
        /// <param name="contactPreferencesLabelPreferencesProvider">
        /// A provider of user preferences which should be loaded from and saved to the contact preferences label.
        /// </param>
        public CompositeContactPreferencesLoadSaveStrategy(
            IContactPreferencesProvider contactGroupServicesPreferencesProvider,
            IContactPreferencesProvider contactPreferencesLabelPreferencesProvider)
        {
            AssertionHelper.NotNull(contactGroupServicesPreferencesProvider, nameof(contactGroupServicesPreferencesProvider));
            AssertionHelper.NotNull(contactPreferencesLabelPreferencesProvider, nameof(contactPreferencesLabelPreferencesProvider));
            this.contactGroupServicesPreferencesProvider = contactGroupServicesPreferencesProvider;
            this.contactPreferencesLabelPreferencesProvider = contactPreferencesLabelPreferencesProvider;

            // Only the contact group services provider's notifications are forwarded; the label
            // provider's add and remove events are not subscribed to, and these handlers stay
            // attached until Dispose.
            this.contactGroupServicesPreferencesProvider.ContactAdded += this.OnContactAdded;
            this.contactGroupServicesPreferencesProvider.ContactRemoved += this.OnContactRemoved;
        }

        #region Implementation of IContactPreferencesProvider

        public event EventHandler<ContactAddedEventArgs> ContactAdded;

        public event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        /// <summary>
        /// Detaches only the two handlers attached in the constructor; neither provider is disposed
        /// here.
        /// </summary>
        public void Dispose()
        {
            this.contactGroupServicesPreferencesProvider.ContactAdded -= this.OnContactAdded;
            this.contactGroupServicesPreferencesProvider.ContactRemoved -= this.OnContactRemoved;
        }

        /// <summary>
        /// Reads come from the contact group services provider alone, with forceLatest passed
        /// through unchanged.
        /// </summary>
        public Task<IEnumerable<IContactPreference>> LoadContactsAsync(bool forceLatest)
        {
            return this.contactGroupServicesPreferencesProvider.LoadContactsAsync(forceLatest);
        }

        public async Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contacts)
        {
            AssertionHelper.NotNull(contacts, nameof(contacts));

            // Extract as a materialised list to maintain identical contacts between subsequent invocations...
            contacts = contacts.ToList();

            // On a conflict this result reports every requested contact as added and none as
            // failed, so the conflicting provider does not shrink the intersection taken below.
            var defaultResultProvider =
                new Func<AddContactsResult>(() => new AddContactsResult(contacts, Enumerable.Empty<IContactPreference>()));

            // Calling ConsumePreferencesConflictAsync invokes the provider immediately, so the
            // label and contact group services additions run concurrently rather than one after
            // the other.
            var preferencesLabelTask = ConsumePreferencesConflictAsync(
                () => this.contactPreferencesLabelPreferencesProvider.AddContactsAsync(contacts),
                defaultResultProvider,
                actionDescription: "add contact(s) to the preferences label");

            var contactGroupServicesTask = ConsumePreferencesConflictAsync(
                () => this.contactGroupServicesPreferencesProvider.AddContactsAsync(contacts),
                defaultResultProvider,
                actionDescription: "add contact(s) to the contact and group services");

            // Task.WhenAll returns results in the order of the given tasks, so index 0 is the
            // label result and index 1 the contact group services result; any exception other than
            // a conflict faults this whole call.
            var results = await Task.WhenAll(EnumerableUtilities.CreateEnumerable(
                preferencesLabelTask, contactGroupServicesTask));

            // A contact is added only if both providers added it; for example, with A, B and C,
            // where the label added A and B and contact group services added B and C, only B is
            // added and A and C are failed, including any contact neither provider reported.
            var addedContacts = results[0].AddedContacts.Intersect(results[1].AddedContacts);
            var failedContacts = contacts.Except(addedContacts);
            return new AddContactsResult(addedContacts, failedContacts);
        }

        public async Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds)
        {
            AssertionHelper.NotNull(contactIds, nameof(contactIds));

            // Extract as a materialised list to maintain identical contacts between subsequent invocations...
            contactIds = contactIds.ToList();

            // Removal has no stored preferences to return on conflict, so each id is wrapped in a
            // ContactPreference without metadata and reported as removed.
            var defaultResultProvider = new Func<RemoveContactsResult>(
                () => new RemoveContactsResult(
                    contactIds.Select(id => new ContactPreference(id, Enumerable.Empty<IContactMetadata>())),
                    Enumerable.Empty<IContactPreference>()));

            var preferencesLabelTask = ConsumePreferencesConflictAsync(
                () => this.contactPreferencesLabelPreferencesProvider.RemoveContactsAsync(contactIds),
                defaultResultProvider,
                actionDescription: "remove contact(s) from the preferences label");

            var contactGroupServicesTask = ConsumePreferencesConflictAsync(
                () => this.contactGroupServicesPreferencesProvider.RemoveContactsAsync(contactIds),
                defaultResultProvider,
                actionDescription: "remove contact(s) from the contact group services");

            var results = await Task.WhenAll(EnumerableUtilities.CreateEnumerable(
                preferencesLabelTask, contactGroupServicesTask));

            // As with adding, a contact is removed only if both providers report it removed;
            // ToList fixes this set once before the failures are computed from it.
            var removedContacts = results[0].RemovedContacts.Intersect(results[1].RemovedContacts).ToList();
            // Failures are rebuilt from the ids as metadata-less preferences and matched against
            // the removed list using the equality those preference objects define.
            var failedContacts = contactIds.Select(
                id => new ContactPreference(id, Enumerable.Empty<IContactMetadata>())).Except<IContactPreference>(removedContacts);
            return new RemoveContactsResult(removedContacts, failedContacts);
        }

        #endregion // Implementation of IContactPreferencesProvider

        /// <summary>
        /// Consumes user preferences conflicts for a <paramref name="taskFunction"/> invocation.
        /// </summary>
        private static async Task<TResult> ConsumePreferencesConflictAsync<TResult>(
            Func<Task<TResult>> taskFunction, Func<TResult> defaultResultProvider,
            string actionDescription)
        {
            AssertionHelper.NotNull(taskFunction, nameof(taskFunction));
            AssertionHelper.NotNull(actionDescription, nameof(actionDescription));
            AssertionHelper.NotNull(defaultResultProvider, nameof(defaultResultProvider));
            // Only a PreferencesSaveException whose reason is Conflict is absorbed; every other
            // exception propagates to the caller's Task.WhenAll.
            try
            {
                return await taskFunction();
            }
            catch (PreferencesSaveException exception)
                when (exception.FailureReason == PreferencesOperationFailureReason.Conflict ||
                      exception.FailureReason == PreferencesOperationFailureReason.Conflict)
            {
                Logger.Info(
                    "Could not {0} as the local preferences are out of date with respect to the server. See the exception for details.",
                    actionDescription,
                    exception);
                // The default result is built lazily, only on a conflict, from the list the caller
                // materialised.
                return defaultResultProvider();
            }
        }

        private void OnContactRemoved(object sender, ContactRemovedEventArgs contactRemovedEventArgs)
        {
            // Re-raises the contact group services notification with this strategy as the sender
            // and the same event arguments.
            EventUtilities.SafeRaise(this, ref this.ContactRemoved, contactRemovedEventArgs);
        }

        private void OnContactAdded(object sender, ContactAddedEventArgs contactAddedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref this.ContactAdded, contactAddedEventArgs);
        }
    }
}
