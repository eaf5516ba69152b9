/*
 * Adapts a UCMA ContactGroupServices instance to the IWrappedContactGroupServices interface. The
 * Async methods turn each Begin/End pair into a Task with Task.Factory.FromAsync, handing the
 * task-producing lambda to ExceptionWrappingHelper. The constructor subscribes to the service's
 * notification event and its contact-store migration handler. Notifications pass through the
 * execution context and are re-raised as wrapped event args built by the static converters, while
 * migration changes keep UcsEnabled current. UnregisterEventHandlers has to be called to detach
 * both subscriptions, since nothing else in the class removes them.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.ContactsGroups
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
    using CaldaVex.Core.Ucma.Wrappers.Utilities;

    using Microsoft.Rtc.Collaboration.ContactsGroups;
    using Microsoft.Rtc.Collaboration.Presence;

    using WrappedContact = CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups.WrappedContact;
    using ContactsContact = Microsoft.Rtc.Collaboration.ContactsGroups.Contact;
    using ContactsGroup = Microsoft.Rtc.Collaboration.ContactsGroups.Group;
    using ContactsPubOperation = Microsoft.Rtc.Collaboration.Presence.PublishOperation;

    using UcmaUtilities = CaldaVex.Core.Infrastructure.Ucma50.Utilities;
    using CaldaVex.Core.Infrastructure.Ucma50.Utilities;

    /// <summary>
    /// Wrapped ContactGroupService.
    /// </summary>
    internal sealed class WrappedContactGroupServices : IWrappedContactGroupServices, IEventWrapper
    {
        #region Fields
        /// <summary>
        /// The UCMA service being adapted; every operation and both subscriptions go through it.
        /// </summary>
        private readonly ContactGroupServices contactGroupServices;
        /// <summary>
        /// Receives each incoming notification through Run, which then calls
        /// RaiseContactGroupNotificationReceived with the original args.
        /// </summary>
        private readonly IExecutionContext executionContext;
        #endregion Fields

        #region Events
        /// <summary>
        /// Raised when a notification is received.
        /// </summary>
        public event System.EventHandler<WrappedContactGroupNotificationEventArgs> ContactGroupNotificationReceived;
        #endregion

        #region Constructors

        public WrappedContactGroupServices(ContactGroupServices contactGroupServices, IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(contactGroupServices, "contactGroupServices");
            AssertionHelper.NotNull(executionContext, "executionContext");

            this.contactGroupServices = contactGroupServices;
            this.executionContext = executionContext;
            // Seeds UcsEnabled from the current migration status: only Enabled counts as true, and
            // any other status yields false. Later changes arrive through
            // OnAddContactStoreMigrationHandler.
            this.UcsEnabled = this.contactGroupServices.GetContactStoreMigrationStatus().Equals(ContactStoreMigrationStatus.Enabled);
            
            // Both subscriptions hold a reference to this instance, so they stay attached until
            // UnregisterEventHandlers reverses them.
            this.contactGroupServices.NotificationReceived += this.OnNotificationReceived;
            this.contactGroupServices.AddContactStoreMigrationHandler(this.OnAddContactStoreMigrationHandler);
        }

        #endregion

        #region Properties
        /// <summary>
        /// True only while the contact store migration status is Enabled; it is written only by the
        /// constructor and by the migration handler.
        /// </summary>
        public bool UcsEnabled { get; private set; }

        #endregion Properties

        #region Methods

        #region IWrappedContactGroup methods

        public Task AddContactAsync(String contactId, String contactName, Boolean isSubscribed, String contactData, String contactExtension, Int32[] groupIds)
        {
            // Validate the supplied parameter.
            AssertionHelper.NotNullOrEmpty(contactId, "contactId");
            // Only contactId gets the stricter NotNullOrEmpty check; the remaining text fields and
            // groupIds go through NotNull.
            AssertionHelper.NotNull(contactName, "contactName");
            AssertionHelper.NotNull(contactData, "contactData");
            AssertionHelper.NotNull(contactExtension, "contactExtension");
            AssertionHelper.NotNull(groupIds, "groupIds");

            // Create the ContactAddOptions.
            ContactAddOptions contactAddOptions = new ContactAddOptions()
            {
                ContactData = contactData, 
                ContactExtension = contactExtension,
                ContactName = contactName
            };
            
            // Add the group from the param list.
            foreach (Int32 groupId in groupIds)
            {
                // Each id is copied into the options now, so later changes to the caller's array
                // don't reach this request; an empty array adds nothing to GroupIds.
                contactAddOptions.GroupIds.Add(groupId);
            }

            // Start the asynchronous contact add operation.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => 
                Task.Factory.FromAsync(
                    beginMethod: (callback, state) => this.contactGroupServices.BeginAddContact(contactId, contactAddOptions, callback, state),
                    endMethod: this.contactGroupServices.EndAddContact,
                    state: null));            
        }

        /// <summary>
        /// BeginSubscribe takes only a callback and a state, so the method-group form of FromAsync
        /// works here without a wrapper lambda.
        /// </summary>
        public Task SubscribeAsync()
        {
            // Start the asynchronous Subscribe operation.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => 
                Task.Factory.FromAsync(this.contactGroupServices.BeginSubscribe, this.contactGroupServices.EndSubscribe, state: null));
        }

        public Task DeleteContactAsync(String contactId)
        {
            // Validate the supplied parameter.
            AssertionHelper.NotNullOrEmpty(contactId, "contactId");

            // Start the asynchronous contact deletion.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => 
                Task.Factory.FromAsync(
                    beginMethod: (callback, state) =>  this.contactGroupServices.BeginDeleteContact(contactId, callback, state),
                    endMethod: this.contactGroupServices.EndDeleteContact,
                    state: null));
        }

        /// <summary>
        /// groupName and groupData go to BeginAddGroup exactly as given; no checks are made on them
        /// here.
        /// </summary>
        public Task AddContactGroupAsync(String groupName, String groupData)
        {
            // Start the asynchronous contact group add operation.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => 
                Task.Factory.FromAsync(
                    beginMethod: (callback, state) => this.contactGroupServices.BeginAddGroup(groupName, groupData, callback, state),
                    endMethod: this.contactGroupServices.EndAddGroup,
                    state: null));
        }
        #endregion IWrappedContactGroup methods
        
        /// <summary>
        /// Unregister self from events.
        /// </summary>
        public void UnregisterEventHandlers()
        {
            // Remove the event handler.
            contactGroupServices.NotificationReceived -= this.OnNotificationReceived;
            // Passes the same method group as the constructor. Delegates on the same instance and
            // method compare equal, which is what lets this removal match the earlier
            // registration.
            contactGroupServices.RemoveContactStoreMigrationHandler(this.OnAddContactStoreMigrationHandler);
        }
        #endregion Methods

        #region Eventhandlers

        private static WrappedNotificationItem<WrappedContact> GetContactNotificationItem(NotificationItem<ContactsContact> item)
        {
            // Pairs the converted contact with its converted publish operation in a new wrapped
            // item.
            return new WrappedNotificationItem<WrappedContact>(GetWrappedContact(item.Item), GetWrappedPublishOperation(item.Operation));
        }

        private static WrappedNotificationItem<WrappedContactGroup> GetContactGroupNotificationItem(NotificationItem<ContactsGroup> item)
        {
            return new WrappedNotificationItem<WrappedContactGroup>(GetWrappedContactGroup(item.Item), GetWrappedPublishOperation(item.Operation));
        }

        private static WrappedContact GetWrappedContact(ContactsContact contact)
        {
            // Only Name, Uri and DeltaNumber carry over to the wrapped contact.
            return new WrappedContact(contact.Name, contact.Uri, contact.DeltaNumber);
        }

        private static WrappedContactGroup GetWrappedContactGroup(ContactsGroup group)
        {
            return new WrappedContactGroup(group.GroupId, group.Name);
        }

        private static WrappedPublishOperation GetWrappedPublishOperation(ContactsPubOperation operation)
        {
            // Maps the UCMA operation one-to-one, except that Replace becomes Update; for example,
            // a Replace notification for a contact surfaces as WrappedPublishOperation.Update.
            switch (operation)
            {
                case ContactsPubOperation.Add:
                    return WrappedPublishOperation.Add;

                case ContactsPubOperation.Delete:
                    return WrappedPublishOperation.Delete;

                case ContactsPubOperation.Replace:
                    return WrappedPublishOperation.Update;
                
                default:
                    // Any other value throws ArgumentException naming that value. Because
                    // RaiseContactGroupNotificationReceived converts items through deferred Select
                    // calls, this throw happens wherever those sequences are enumerated.
                    throw new System.ArgumentException(string.Format("Cannot convert publish operation of unknown value '{0}'.", operation), "operation");
            }
        }

        private void OnAddContactStoreMigrationHandler(object sender, ContactStoreMigrationStatusChangedEventArgs e) 
        {
            // Any status other than Enabled sets UcsEnabled to false.
            this.UcsEnabled = e.Status.Equals(ContactStoreMigrationStatus.Enabled);
        }

        private void OnNotificationReceived(object sender, ContactGroupNotificationEventArgs eventArgs)
        {
            // Hands the raw UCMA args to the execution context, which calls
            // RaiseContactGroupNotificationReceived with them.
            this.executionContext.Run(this.RaiseContactGroupNotificationReceived, eventArgs);
        }

        private void RaiseContactGroupNotificationReceived(ContactGroupNotificationEventArgs eventArgs)
        {
            // Builds the wrapped args in a factory lambda. DeltaNumber and IsFullNotification are
            // copied as they are, while contacts and groups are projected with deferred Select
            // over the original UCMA collections.
            EventUtilities.SafeRaise(this, ref this.ContactGroupNotificationReceived, () =>
                new WrappedContactGroupNotificationEventArgs(
                    eventArgs.Contacts.Select(GetContactNotificationItem),
                    eventArgs.Groups.Select(GetContactGroupNotificationItem),
                    eventArgs.DeltaNumber,
                    eventArgs.IsFullNotification));
        }

        #endregion
    }
}
