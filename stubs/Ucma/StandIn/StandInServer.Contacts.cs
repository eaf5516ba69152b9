// Stand-in, in process, for the contact store of the Skype for Business server (Microsoft UCMA 5.0's
// ContactGroupServices talk to it): contacts and groups per user with a running delta number.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.ContactsGroups;
using Microsoft.Rtc.Collaboration.Presence;
using Microsoft.Rtc.Signaling;

namespace Microsoft.Rtc.StandIn
{
    public sealed partial class StandInServer
    {
        private readonly Dictionary<string, ContactList> contactLists = new Dictionary<string, ContactList>(StringComparer.Ordinal);

        internal void SendFullContactList(string ownerUri, ContactGroupServices services)
        {
            ContactGroupNotificationEventArgs args;
            lock (syncRoot)
            {
                ContactList list = GetContactList(Normalize(ownerUri));
                args = new ContactGroupNotificationEventArgs(true, list.DeltaNumber,
                    list.Contacts.Values.Select(c => new NotificationItem<Contact>(c, PublishOperation.Add)),
                    list.Groups.Values.Select(g => new NotificationItem<Group>(g, PublishOperation.Add)));
            }
            services.Notify(args);
        }

        internal void AddContact(string ownerUri, string contactUri, ContactAddOptions options)
        {
            string key = Normalize(ownerUri);
            Contact contact;
            int delta;
            lock (syncRoot)
            {
                ContactList list = GetContactList(key);
                foreach (int groupId in options.GroupIds)
                {
                    if (!list.Groups.ContainsKey(groupId))
                    {
                        throw new PublishSubscribeException("The group " + groupId + " does not exist.", new SipResponseData(404, "Not Found"));
                    }
                }
                delta = ++list.DeltaNumber;
                contact = new Contact(contactUri, options.ContactName, options.GroupIds, options.ContactData, options.ContactExtension, delta);
                list.Contacts[Normalize(contactUri)] = contact;
            }
            NotifyContactChange(key, delta, new[] { new NotificationItem<Contact>(contact, PublishOperation.Add) }, new NotificationItem<Group>[0]);
        }

        internal void DeleteContact(string ownerUri, string contactUri)
        {
            string key = Normalize(ownerUri);
            Contact contact;
            int delta;
            lock (syncRoot)
            {
                ContactList list = GetContactList(key);
                if (!list.Contacts.TryGetValue(Normalize(contactUri), out contact))
                {
                    throw new PublishSubscribeException("The contact " + contactUri + " is not in the list.", new SipResponseData(404, "Not Found"));
                }
                list.Contacts.Remove(Normalize(contactUri));
                delta = ++list.DeltaNumber;
            }
            NotifyContactChange(key, delta, new[] { new NotificationItem<Contact>(contact, PublishOperation.Delete) }, new NotificationItem<Group>[0]);
        }

        internal void AddGroup(string ownerUri, string groupName)
        {
            string key = Normalize(ownerUri);
            Group group;
            int delta;
            lock (syncRoot)
            {
                ContactList list = GetContactList(key);
                if (list.Groups.Values.Any(g => string.Equals(g.Name, groupName, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new PublishSubscribeException("A group named " + groupName + " exists already.", new SipResponseData(409, "Conflict"));
                }
                delta = ++list.DeltaNumber;
                group = new Group(list.Groups.Count == 0 ? 1 : list.Groups.Keys.Max() + 1, groupName, delta);
                list.Groups[group.GroupId] = group;
            }
            NotifyContactChange(key, delta, new NotificationItem<Contact>[0], new[] { new NotificationItem<Group>(group, PublishOperation.Add) });
        }

        private void NotifyContactChange(string key, int delta, IEnumerable<NotificationItem<Contact>> contacts, IEnumerable<NotificationItem<Group>> groups)
        {
            foreach (LocalEndpoint endpoint in GetEndpoints(key))
            {
                if (endpoint is UserEndpoint user && user.ContactGroupServices.IsSubscribed)
                {
                    user.ContactGroupServices.Notify(new ContactGroupNotificationEventArgs(false, delta, contacts, groups));
                }
            }
        }

        private ContactList GetContactList(string key)
        {
            if (!contactLists.TryGetValue(key, out ContactList list))
            {
                contactLists[key] = list = new ContactList();
                // Every list starts with the default group, as on a real pool.
                list.Groups[1] = new Group(1, "~", 0);
            }
            return list;
        }

        private sealed class ContactList
        {
            public readonly Dictionary<string, Contact> Contacts = new Dictionary<string, Contact>(StringComparer.Ordinal);
            public readonly Dictionary<int, Group> Groups = new Dictionary<int, Group>();
            public int DeltaNumber;
        }
    }
}
