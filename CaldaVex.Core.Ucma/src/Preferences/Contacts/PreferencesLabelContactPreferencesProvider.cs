/*
 * Keeps IM contacts as items of an itemised preferences label that is read and written through a
 * repository strategy. Loading turns each item with a non-empty Uri into a ContactPreference with
 * a normalised id and an optional display name. Adding and removing both read the label without
 * forcing the latest copy and change the Joined flag, creating items for unknown contacts on add.
 * They write the label back only when something changed. Removal marks items as not joined instead
 * of deleting them, and loading does not filter on Joined. The events and Dispose do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Preferences.Database;
using CaldaVex.Core.Ucma.Preferences.Database.Items;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;

namespace CaldaVex.Core.Ucma.Preferences.Contacts
{
    internal sealed class PreferencesLabelContactPreferencesProvider : IContactPreferencesProvider
    {
        /// <summary>
        /// Source and sink for the whole contacts label; every operation reads it in full and saves
        /// it in full.
        /// </summary>
        private readonly IRepositoryStrategy<IItemisedPreferencesLabel<IImContactPreferenceItem>> contactsLabelRepositoryStrategy;

        public PreferencesLabelContactPreferencesProvider(IRepositoryStrategy<IItemisedPreferencesLabel<IImContactPreferenceItem>> contactsLabelRepositoryStrategy)
        {
            AssertionHelper.NotNull(contactsLabelRepositoryStrategy, "contactsLabelRepositoryStrategy");

            this.contactsLabelRepositoryStrategy = contactsLabelRepositoryStrategy;
        }

        /// <summary>
        /// This provider never raises its events, so subscriptions are accepted and ignored.
        /// </summary>
        public event EventHandler<ContactAddedEventArgs> ContactAdded
        {
            add { }
            remove { }
        }

        public event EventHandler<ContactRemovedEventArgs> ContactRemoved
        {
            add { }
            remove { }
        }

        public void Dispose()
        {
        }

        public async System.Threading.Tasks.Task<IEnumerable<IContactPreference>> LoadContactsAsync(bool forceLatest)
        {
            var contactsLabel = await contactsLabelRepositoryStrategy.GetAsync(forceLatest);

            Logger.Verbose("Loading contact preferences from contact preferences label of size '{0}' items.", contactsLabel.Items.Count);

            // Items with a null or empty Uri are skipped; for items with Uris "sip:a@x", "" and
            // null, one contact is returned.
            var contacts = contactsLabel.Items.Where(item => !string.IsNullOrEmpty(item.Uri)).Select(CreateContactPreference).ToList();

            return contacts;
        }

        public async System.Threading.Tasks.Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contactsToAdd)
        {
            AssertionHelper.NotNull(contactsToAdd, "contactsToAdd");

            IItemisedPreferencesLabel<IImContactPreferenceItem> contactsLabel;
            // A load failure is rethrown as PreferencesSaveException with the original as inner
            // exception and its FailureReason kept, so callers of an add see a save failure. Other
            // exception types pass through unchanged.
            try
            {
                contactsLabel = await contactsLabelRepositoryStrategy.GetAsync(false);
            }
            catch (PreferencesLoadException preferencesLoadException)
            {
                throw new PreferencesSaveException("Could not add contacts because contact preferences could not be loaded. See the inner exception for details.", preferencesLoadException, preferencesLoadException.FailureReason);
            }

            Logger.Verbose("Adding '{0}' contact preferences by updating loaded preferences label of size '{1}' items.", contactsToAdd.Count(), contactsLabel.Items.Count);

            // Materialised once so the loop and the result use the same contacts; the log calls
            // still enumerate contactsToAdd again through Count().
            var contactPreferences = contactsToAdd.ToArray();

            var hasChanges = false;
            foreach (var contact in contactPreferences)
            {
                // The match is case-insensitive and takes the first item, so "SIP:Bob@x" finds an
                // item with Uri "sip:bob@x".
                var item = contactsLabel.Items.FirstOrDefault(i => i.Uri != null && i.Uri.Equals(contact.Id, StringComparison.OrdinalIgnoreCase));
                if (item == null)
                {
                    // The first DisplayNameMetadata supplies the name; without one the new item
                    // gets an empty name.
                    var displayNameMetadata = contact.Metadata.OfType<DisplayNameMetadata>().FirstOrDefault();

                    // The new item starts with Joined false so that the block below joins it and
                    // stamps its times like any existing unjoined item.
                    item = new ImContactPreferenceItem
                    {
                        Uri = ChatIdHelper.NormalizeAndValidate(contact.Id, ChatType.Private),
                        Name = displayNameMetadata == null ? string.Empty : displayNameMetadata.DisplayName,
                        Joined = false
                    };

                    contactsLabel.Items.Add(item);

                    hasChanges = true;
                }

                // Items that are already joined are left untouched, so adding a contact that is
                // already joined changes nothing. Otherwise the item is joined with ParentId 0 and
                // both message times set to now.
                if (!item.Joined)
                {
                    item.ParentId = 0;
                    item.Joined = true;
                    item.LastReadMessageTime = DateTime.UtcNow;
                    item.LastReceivedMessageTime = DateTime.UtcNow;

                    hasChanges = true;
                }
            }

            // Saving only on change means re-adding contacts that are all joined costs no write.
            if (hasChanges)
            {
                Logger.Verbose("Saving '{0}' added contact preferences by saving preferences label of size '{1}' items back to preferences repository.", contactsToAdd.Count(), contactsLabel.Items.Count);

                await contactsLabelRepositoryStrategy.SetAsync(contactsLabel);
            }
            else
            {
                Logger.Verbose("Skipping saving preferences label of size '{0}' for addition of '{1}' contacts as no updates to label items were made.", contactsLabel.Items.Count, contactsToAdd.Count());
            }

            // Every requested contact is reported as added and the failed list is empty; a failing
            // SetAsync throws instead of filling that list.
            return new AddContactsResult(contactPreferences, new List<IContactPreference>());
        }

        public async System.Threading.Tasks.Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds)
        {
            AssertionHelper.NotNull(contactIds, "contactIds");

            IItemisedPreferencesLabel<IImContactPreferenceItem> contactsLabel;
            try
            {
                contactsLabel = await contactsLabelRepositoryStrategy.GetAsync(false);
            }
            catch (PreferencesLoadException preferencesLoadException)
            {
                throw new PreferencesSaveException("Could not remove contacts because contact preferences could not be loaded. See the inner exception for details.", preferencesLoadException, preferencesLoadException.FailureReason);
            }

            Logger.Verbose("Removing '{0}' contact preferences by updating loaded preferences label of size '{1}' items.", contactIds.Count(), contactsLabel.Items.Count);

            var removedContacts = new List<IContactPreference>();

            var hasChanges = false;
            foreach (var contactId in contactIds)
            {
                // The same case-insensitive first-match lookup as in AddContactsAsync.
                var item = contactsLabel.Items.FirstOrDefault(i => i.Uri != null && i.Uri.Equals(contactId, StringComparison.OrdinalIgnoreCase));

                var name = string.Empty;
                // A found item is marked not joined and keeps its name for the result. It counts
                // as a change even if it was already not joined, which forces a save.
                if (item != null)
                {
                    item.Joined = false;
                    name = item.Name;

                    hasChanges = true;
                }

                // A non-empty name becomes one DisplayNameMetadata; an id with no matching item,
                // or an empty name, gives no metadata.
                var metadata = string.IsNullOrEmpty(name) ? Enumerable.Empty<IContactMetadata>() : new DisplayNameMetadata(name).ToEnumerable<IContactMetadata>();

                // Ids with no matching item are still reported as removed, using the id exactly as
                // passed in.
                removedContacts.Add(new ContactPreference(contactId, metadata));
            }

            if (hasChanges)
            {
                Logger.Verbose("Saving '{0}' removed contact preferences by saving preferences label of size '{1}' items back to preferences repository.", contactIds.Count(), contactsLabel.Items.Count);

                await contactsLabelRepositoryStrategy.SetAsync(contactsLabel);
            }
            else
            {
                Logger.Verbose("Skipping saving preferences label of size '{0}' for removal of '{1}' contacts as no updates to label items were made.", contactsLabel.Items.Count, contactIds.Count());
            }

            // The failed list is always empty; a save error propagates as an exception.
            return new RemoveContactsResult(removedContacts, new List<IContactPreference>());
        }

        private static IContactPreference CreateContactPreference(IImContactPreferenceItem imContactPreferenceItem)
        {
            AssertionHelper.NotNull(imContactPreferenceItem, "imContactPreferenceItem");

            var imContactPreferenceMetadatas = new List<IContactMetadata>();
            if (!string.IsNullOrEmpty(imContactPreferenceItem.Name))
                imContactPreferenceMetadatas.Add(new DisplayNameMetadata(imContactPreferenceItem.Name));

            // Display name metadata is attached only when the stored name is non-empty, and the
            // Uri is normalised to form the contact id.
            return new ContactPreference(ChatIdHelper.NormalizeAndValidate(imContactPreferenceItem.Uri, ChatType.Private), imContactPreferenceMetadatas);
        }
    }
}
