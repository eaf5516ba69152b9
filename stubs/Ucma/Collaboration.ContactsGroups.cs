// Stand-in for Microsoft UCMA 5.0's contact list (namespace Microsoft.Rtc.Collaboration.ContactsGroups): contacts and
// groups of a user, kept by the in-process stand-in server and sent as full and delta notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Rtc.Collaboration.Presence;
using Microsoft.Rtc.Signaling;
using Microsoft.Rtc.StandIn;

namespace Microsoft.Rtc.Collaboration.ContactsGroups
{
    /// <summary>Where the user's contacts are stored; the stand-in server keeps them itself (not in Exchange).</summary>
    public enum ContactStoreMigrationStatus { Disabled, Enabled }

    public class Contact
    {
        internal Contact(string uri, string name, IEnumerable<int> groupIds, string contactData, string contactExtension, int deltaNumber)
        {
            Uri = uri;
            Name = name;
            GroupIds = groupIds.ToArray();
            ContactData = contactData;
            ContactExtension = contactExtension;
            DeltaNumber = deltaNumber;
        }

        public string Uri { get; }
        public string Name { get; }
        public int[] GroupIds { get; }
        public string ContactData { get; }
        public string ContactExtension { get; }
        public int DeltaNumber { get; }
    }

    public class Group
    {
        internal Group(int groupId, string name, int deltaNumber)
        {
            GroupId = groupId;
            Name = name;
            DeltaNumber = deltaNumber;
        }

        public int GroupId { get; }
        public string Name { get; }
        public int DeltaNumber { get; }
    }

    public class ContactAddOptions
    {
        public string ContactName { get; set; }
        public string ContactData { get; set; }
        public string ContactExtension { get; set; }
        public List<int> GroupIds { get; } = new List<int>();
    }

    public class ContactGroupNotificationEventArgs : EventArgs
    {
        internal ContactGroupNotificationEventArgs(bool isFullNotification, int deltaNumber, IEnumerable<NotificationItem<Contact>> contacts, IEnumerable<NotificationItem<Group>> groups)
        {
            IsFullNotification = isFullNotification;
            DeltaNumber = deltaNumber;
            Contacts = contacts.ToList();
            Groups = groups.ToList();
        }

        public bool IsFullNotification { get; }
        public int DeltaNumber { get; }
        public IEnumerable<NotificationItem<Contact>> Contacts { get; }
        public IEnumerable<NotificationItem<Group>> Groups { get; }
    }

    public class ContactStoreMigrationStatusChangedEventArgs : EventArgs
    {
        internal ContactStoreMigrationStatusChangedEventArgs(ContactStoreMigrationStatus status) { Status = status; }
        public ContactStoreMigrationStatus Status { get; }
    }

    /// <summary>The contact list of a user endpoint's owner.</summary>
    public class ContactGroupServices
    {
        private readonly LocalEndpoint endpoint;

        internal ContactGroupServices(LocalEndpoint endpoint)
        {
            this.endpoint = endpoint;
        }

        public event EventHandler<ContactGroupNotificationEventArgs> NotificationReceived;

        internal bool IsSubscribed { get; private set; }

        public ContactStoreMigrationStatus GetContactStoreMigrationStatus() => ContactStoreMigrationStatus.Disabled;

        // The stand-in's contact store never migrates (its status stays Disabled), so no handler is ever called.
        public void AddContactStoreMigrationHandler(EventHandler<ContactStoreMigrationStatusChangedEventArgs> handler)
        {
        }

        public void RemoveContactStoreMigrationHandler(EventHandler<ContactStoreMigrationStatusChangedEventArgs> handler)
        {
        }

        public IAsyncResult BeginSubscribe(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                endpoint.AssertEstablished();
                IsSubscribed = true;
                endpoint.Server.SendFullContactList(endpoint.OwnerUri, this);
            }, userCallback, state);
        }

        public void EndSubscribe(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginAddContact(string contactUri, ContactAddOptions options, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                new SipUriParser(contactUri); // throws for what is not a SIP URI
                endpoint.AssertEstablished();
                endpoint.Server.AddContact(endpoint.OwnerUri, contactUri, options ?? new ContactAddOptions());
            }, userCallback, state);
        }

        public void EndAddContact(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginDeleteContact(string contactUri, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                endpoint.AssertEstablished();
                endpoint.Server.DeleteContact(endpoint.OwnerUri, contactUri);
            }, userCallback, state);
        }

        public void EndDeleteContact(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginAddGroup(string groupName, string groupData, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                if (string.IsNullOrEmpty(groupName))
                {
                    throw new ArgumentException("The group needs a name.", nameof(groupName));
                }
                endpoint.AssertEstablished();
                endpoint.Server.AddGroup(endpoint.OwnerUri, groupName);
            }, userCallback, state);
        }

        public void EndAddGroup(IAsyncResult result) => Apm.End(result);

        internal void Notify(ContactGroupNotificationEventArgs args) => endpoint.Server.Events.Raise(this, NotificationReceived, args);
    }
}
