/*
 * Declares the contract for contact-list operations: adding and deleting contacts, adding groups,
 * subscribing, and raising ContactGroupNotificationReceived. WrappedContactStoreMigrationStatus
 * lists Disabled, Migrated, Migrating and Unknown.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups
{
    public interface IWrappedContactGroupServices : IEventWrapper
    {
        event EventHandler<WrappedContactGroupNotificationEventArgs> ContactGroupNotificationReceived;

        bool UcsEnabled { get; }

        /// <summary>
        /// groupIds takes numeric group ids, such as WellKnownGroupIds.AllContacts, which is 1.
        /// </summary>
        Task AddContactAsync(string contactId, string contactName, bool isSubscribed, string contactData, string contactExtension, int[] groupIds);
        Task SubscribeAsync();
        Task DeleteContactAsync(string contactId);
        Task AddContactGroupAsync(string groupName, string groupData);
    }

    public enum WrappedContactStoreMigrationStatus
    {
        Disabled,
        Migrated,
        Migrating,
        Unknown
    }
}
