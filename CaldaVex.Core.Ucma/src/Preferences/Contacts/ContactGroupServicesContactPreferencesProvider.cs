namespace CaldaVex.Core.Ucma.Preferences.Contacts
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.ContactsGroups;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    internal sealed class ContactGroupServicesContactPreferencesProvider : IContactPreferencesProvider
    {
        /// <summary>
        /// The resolver of local UCMA endpoints.
        /// </summary>
        private readonly IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver;

        /// <summary>
        /// The receival asynchronous event handling provider.
        /// </summary>
        private readonly IEventReceivalProvider<string> eventReceivalProvider;

        /// <summary>
        /// The simple asynchronous operation buffer.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

        /// <summary>
        /// The concurrent dictionary of contacts mapped to contact URI keys.
        /// </summary>
        private readonly ConcurrentDictionary<string, WrappedContact> contacts;

        /// <summary>
        /// The initialization task completion source.
        /// </summary>
        private readonly TaskCompletionSource<bool> initializationTaskCompletionSource;

        /// <summary>
        /// The number of times UCS has sent a notification indicating default groups and contacts, even on non-remote UCS rosters.
        /// </summary>
        private int ucsNotificationsReceived;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactGroupServicesContactPreferencesProvider"/> class.
        /// </summary>
        /// <param name="localEndpointResolver">
        /// The endpoint resolver.
        /// </param>
        /// <param name="asyncOperationBuffer">
        /// The simple asynchronous operation buffer.
        /// </param>
        /// <param name="eventReceivalProvider">
        /// The event receival provider.
        /// </param>
        public ContactGroupServicesContactPreferencesProvider(
            IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver,
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            IEventReceivalProvider<string> eventReceivalProvider)
        {
            AssertionHelper.NotNull(localEndpointResolver, nameof(localEndpointResolver));
            AssertionHelper.NotNull(asyncOperationBuffer, nameof(asyncOperationBuffer));
            AssertionHelper.NotNull(eventReceivalProvider, nameof(eventReceivalProvider));

            this.localEndpointResolver = localEndpointResolver;
            this.asyncOperationBuffer = asyncOperationBuffer;
            this.eventReceivalProvider = eventReceivalProvider;

            // Keys are contact URIs compared case-insensitively, so two URIs differing only in
            // case share one entry. The UCS diff, however, compares keys with ordinal,
            // case-sensitive equality, so a case change there shows up as a removal plus an
            // addition.
            this.contacts = new ConcurrentDictionary<string, WrappedContact>(StringComparer.OrdinalIgnoreCase);
            this.initializationTaskCompletionSource = new TaskCompletionSource<bool>();

            // Bind handler for endpoint establishment.
            this.localEndpointResolver.EndpointEstablished += this.OnEndpointEstablished;
            // The handler is attached before the established check, so an endpoint that comes up
            // in between still triggers subscription. If it is already established, subscription
            // starts from the constructor.
            if (this.localEndpointResolver.EndpointIsEstablished)
            {
                Logger.Verbose("Immediately initializing contact group services provider by subscribing to contact group services notification as the endpoint is already established.  ");

                // If the endpoint is already resolved, then bind event handlers now.
                this.BindEventHandlersAndSubscribe();
            }
            else
            {
                Logger.Verbose("Abandoning initializing contact group services provider as the endpoint is not already established.");
            }
        }

        /// <summary>
        /// Notifies of the receival of adding a new contact preference via an event of <see cref="IContactPreference"/>.
        /// </summary>
        public event EventHandler<ContactAddedEventArgs> ContactAdded;

        /// <summary>
        /// Notifies of the receival of removing an existing contact preferences via an event of <see cref="IContactPreference"/>.
        /// </summary>
        public event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        /// <summary>
        /// Tears down the preference provider in preparation for application closure.
        /// </summary>
        public void Dispose()
        {
            this.UnbindEventHandlers();
        }

        /// <summary>
        /// Loads all relevant contact preferences.
        /// </summary>
        /// <param name="forceLatest">
        /// Specifies whether to ignore any potentially cached values and ensure the latest values are pulled from their authoritative source.
        /// </param>
        /// <returns>
        /// The <see cref="Task{TResult}"/> of <see cref="IEnumerable{T}"/> with a type of <see cref="IContactPreference"/>. 
        /// </returns>
        public async Task<IEnumerable<IContactPreference>> LoadContactsAsync(bool forceLatest)
        {
            this.AssertEndpointEstablished("load contacts");

            await this.initializationTaskCompletionSource.Task;

            Logger.Verbose("Continuing loading contacts as the provider initialization has completed.");

            // Awaiting initialization first means callers never see a partly built list. If
            // subscription fails the source is still completed, so this returns whatever is in the
            // dictionary, possibly nothing, instead of waiting forever.
            return this.contacts.Values.Select(CreateContactPreference).ToList();
        }

        /// <summary>
        /// Adds contacts using the specified preferences.
        /// </summary>
        /// <param name="contactsToAdd">
        /// The contacts to add.
        /// </param>
        /// <returns>
        /// The <see cref="Task{TResult}"/> of <see cref="AddContactsResult"/>.
        /// </returns>
        public async Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contactsToAdd)
        {
            AssertionHelper.NotNull(contactsToAdd, nameof(contactsToAdd));

            this.AssertEndpointEstablished("add contacts");

            var asyncOperation =
                new AddContactsAsyncOperation(
                    ((IWrappedUserEndpoint)this.localEndpointResolver.Dependency).ContactGroupServices,
                    contactsToAdd,
                    this.eventReceivalProvider);

            try
            {
                // Operations go through the shared buffer so they run one at a time against
                // contact group services instead of overlapping.
                await this.asyncOperationBuffer.EnqueueAsync(asyncOperation);
            }
            catch (TaskCanceledException e)
            {
                throw new InvalidOperationException("Could not add contact as the operation was cancelled. See the inner exception for details.", e);
            }

            // The buffer has completed the operation by this point, so reading Result does not
            // block. A cancellation surfaces as InvalidOperationException with the cancellation as
            // its inner exception.
            return asyncOperation.Promise.Result;
        }

        /// <summary>
        /// Removes the contacts with the specified identifiers.
        /// </summary>
        /// <param name="contactIds">
        /// The contact identifiers.
        /// </param>
        /// <returns>
        /// The <see cref="Task{TResult}"/> of <see cref="RemoveContactsResult"/>.
        /// </returns>
        public async Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds)
        {
            AssertionHelper.NotNull(contactIds, nameof(contactIds));

            this.AssertEndpointEstablished("remove contacts");

            // Each stored URI is normalized before matching, so callers must pass normalized
            // identifiers; an identifier that differs in form matches nothing and is silently left
            // out.
            var contactPreferences = this.contacts.Values
                .Where(c => contactIds.Contains(ChatIdHelper.NormalizeAndValidate(c.Uri, ChatType.Private)))
                .Select(CreateContactPreference)
                .ToList();

            if (!contactPreferences.Any())
            {
                Logger.Verbose(
                    "Ignoring request to remove '{0}' contacts '{1}' as no contacts are added. There are currently '{2}' contacts '{3}'.",
                    contactIds.Count(),
                    contactIds.Any() ? string.Join(", ", contactIds) : "<none>",
                    this.contacts.Count,
                    this.contacts.Any() ? string.Join(", ", this.contacts) : "<none>");
                // When none of the identifiers is known, no server call is made. Every requested
                // identifier is returned in the first set and the second set is empty.
                return new RemoveContactsResult(contactIds.Select(id => ChatIdHelper.NormalizeAndValidate(id, ChatType.Private)).Select(id => new ContactPreference(id, Enumerable.Empty<IContactMetadata>())), Enumerable.Empty<IContactPreference>());
            }

            var asyncOperation = new RemoveContactsAsyncOperation(((IWrappedUserEndpoint)this.localEndpointResolver.Dependency).ContactGroupServices, contactPreferences);

            try
            {
                await this.asyncOperationBuffer.EnqueueAsync(asyncOperation);
            }
            catch (TaskCanceledException e)
            {
                throw new InvalidOperationException("Could not remove contact as the operation was cancelled. See the inner exception for details.", e);
            }

            return asyncOperation.Promise.Result;
        }

        /// <summary>
        /// An appropriate error string should contact group services fail to initialize.
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        private static void HandleInitializeDefaultContactGroupFailure(Exception exception)
        {
            AssertionHelper.NotNull(exception, nameof(exception));

            Logger.Error("Failed to initialize the default contact group. It is likely that adding/removing contacts will fail. See the exception for details.", exception);
        }

        /// <summary>
        /// Create a contact preference for the specified contact.
        /// </summary>
        /// <param name="contact">
        /// The contact.
        /// </param>
        /// <returns>
        /// The <see cref="IContactPreference"/> for the contact.
        /// </returns>
        private static IContactPreference CreateContactPreference(WrappedContact contact)
        {
            // Display name metadata is attached only when the contact has a non-empty name.
            var metadata = !string.IsNullOrEmpty(contact.Name)
                ? new DisplayNameMetadata(contact.Name).ToEnumerable()
                : Enumerable.Empty<IContactMetadata>();

            return new ContactPreference(ChatIdHelper.NormalizeAndValidate(contact.Uri, ChatType.Private), metadata);
        }

        /// <summary>
        /// Handler for the event that notifies that the local endpoint is established.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="eventArgs">
        /// Possible event arguments.
        /// </param>
        private void OnEndpointEstablished(object sender, EventArgs eventArgs)
        {
            Logger.Verbose("Handling establishment of local endpoint by subscribing to contact group services provider.");

            // Bind event handlers and then subscribe.
            this.BindEventHandlersAndSubscribe();
        }

        /// <summary>
        /// Subscribes to contact group updates after binding <see cref="OnContactGroupNotificationReceived"/> to be invoked when callback is notified of a contact group update.
        /// </summary>
        private async void BindEventHandlersAndSubscribe()
        {
            var contactGroupServices = ((IWrappedUserEndpoint)this.localEndpointResolver.Dependency).ContactGroupServices;

            // Bind delegate for event where contact groups are updated.
            contactGroupServices.ContactGroupNotificationReceived += this.OnContactGroupNotificationReceived;

            try
            {
                await contactGroupServices.SubscribeAsync();

                Logger.Info("Subscription to contact group services has completed for '{0}'.", this.localEndpointResolver.Dependency.OwnerUri);
            }
            catch (InvalidOperationException exception)
            {
                this.HandleSubscriptionFailure(exception);
            }
            catch (WrappedPublishSubscribeException exception)
            {
                this.HandleSubscriptionFailure(exception);
            }
            catch (WrappedOperationFailureException exception)
            {
                this.HandleSubscriptionFailure(exception);
            }
            catch (WrappedRealTimeException exception)
            {
                this.HandleSubscriptionFailure(exception);
            }
        }

        /// <summary>
        /// Determines how to respond to a contact group subscription failure.
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        private void HandleSubscriptionFailure(Exception exception)
        {
            AssertionHelper.NotNull(exception, nameof(exception));

            Logger.Error("Failed to subscribe to contact group services notifications. Completing initialization of contact group services preferences provider. See the exception for details.", exception);
            // TrySetResult is used because initialization can also be completed by a notification;
            // a second completion must not throw. Completing on failure is what releases callers
            // blocked in LoadContactsAsync.
            this.initializationTaskCompletionSource.TrySetResult(true);
        }

        /// <summary>
        /// Unsubscribes from endpoint establishment and contact group update events, specifically stopping <see cref="OnContactGroupNotificationReceived"/> from being triggered.
        /// </summary>
        private void UnbindEventHandlers()
        {
            // The notification handler can only be detached while the endpoint is established,
            // because contact group services is reached through the established dependency.
            if (this.localEndpointResolver.EndpointIsEstablished)
            {
                ((IWrappedUserEndpoint)this.localEndpointResolver.Dependency).ContactGroupServices.ContactGroupNotificationReceived
                    -= this.OnContactGroupNotificationReceived;
            }

            this.localEndpointResolver.EndpointEstablished -= this.OnEndpointEstablished;
        }

        /// <summary>
        /// Handles when a <see cref="WrappedContactGroupNotificationEventArgs"/> has been received.
        /// </summary>
        /// <param name="sender">
        /// The <see cref="IWrappedContactGroupServices"/> invoking the handler.
        /// </param>
        /// <param name="contactGroupNotificationEventArgs">
        /// The contact notification event arguments.
        /// </param>
        private async void OnContactGroupNotificationReceived(
            object sender,
            WrappedContactGroupNotificationEventArgs contactGroupNotificationEventArgs)
        {
            // Respond differently depending on whether the notification is a full notification i.e. includes all contacts.
            // The full notification will be returned by contact group services at:
            //   - subscription time.
            //   - ContactListAdd notification (not ContactListUpdate).
            if (contactGroupNotificationEventArgs.IsFullNotification)
            {
                // Respond differently depending on whether the user is UCS enabled.
                // UCS contact groups can end up becoming default groups or become remote, potentially causing issues when emitting already-known contact groups.
                // It is therefore necessary to calculate the difference between new and existing contact groups in the event of this being a UCS user.
                if (((IWrappedUserEndpoint)this.localEndpointResolver.Dependency).ContactGroupServices.UcsEnabled)
                {
                    // UCS users will receive multiple full notifications, including one at initial subscription even if not logged in.
                    // Therefore a different strategy is needeed for handling 'first' creation, update and remove as opposed to non-UCS endpoints.

                    // Respond differently depending in which full notification this is.
                    // The weirdness is explained in this thread, which still hasn't been resolved: https://social.msdn.microsoft.com/Forums/en-US/35d00240-cbf7-4961-93e1-b27a758009c7/ucma-40-what-contact-group-services-notification-should-be-treated-as-the-first-one-for-ucs-users?forum=ocsuae
                    this.ucsNotificationsReceived++;
                    // On UCS rosters the first full notification arrives even before sign-in and
                    // is skipped; the second is treated as the initial list and completes
                    // initialization, and every later full notification is diffed against the
                    // current contacts. Resetting this counter or processing the first one would
                    // emit already-known contacts as added.
                    if (this.ucsNotificationsReceived == 1)
                    {
                        Logger.Verbose(
                            "Ignoring first contact group notification with '{0}' items '{1}' for local user '{2}' as the user is UCS enabled.",
                            contactGroupNotificationEventArgs.Contacts.Count(),
                            contactGroupNotificationEventArgs.Contacts.Any() ? string.Join(", ", contactGroupNotificationEventArgs.Contacts.Select(contact => contact.Item.Uri)) : "<none>",
                            this.localEndpointResolver.Dependency.OwnerUri);
                    }
                    else if (this.ucsNotificationsReceived == 2)
                    {
                        Logger.Verbose(
                            "Processing second full contact group notification with '{0}' items '{1}' for local user '{2}' as a first-time notification as the user is UCS enabled. The existing contacts are '{3}'.",
                            contactGroupNotificationEventArgs.Contacts.Count(),
                            contactGroupNotificationEventArgs.Contacts.Any() ? string.Join(", ", contactGroupNotificationEventArgs.Contacts.Select(contact => contact.Item.Uri)) : "<none>",
                            this.localEndpointResolver.Dependency.OwnerUri,
                            this.contacts.Any() ? string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)) : "<none>");
                        // The await happens before the source is completed, so the default group
                        // attempt and initial population finish before LoadContactsAsync resumes.
                        await this.HandleFirstTimeContactGroupsNotificationsReceivedAsync(contactGroupNotificationEventArgs);

                        Logger.Info("Initialization of contact group services preferences provider has completed for UCS-enabled local user '{0}' with '{1}' contacts.", this.localEndpointResolver.Dependency.OwnerUri, this.contacts.Count);
                        this.initializationTaskCompletionSource.TrySetResult(true);
                    }
                    else
                    {
                        Logger.Verbose(
                            "Processing full contact group notification with '{0}' items '{1}' for local user '{2}' as an incremental notification as the user is UCS enabled and the initial notification has already been received. The existing contacts are '{3}'.",
                            contactGroupNotificationEventArgs.Contacts.Count(),
                            contactGroupNotificationEventArgs.Contacts.Any() ? string.Join(", ", contactGroupNotificationEventArgs.Contacts.Select(contact => contact.Item.Uri)) : "<none>",
                            this.localEndpointResolver.Dependency.OwnerUri,
                            this.contacts.Any() ? string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)) : "<none>");
                        this.HandleUcsContactGroupsNotificationsReceived(contactGroupNotificationEventArgs);
                    }
                }
                else
                {
                    Logger.Verbose(
                        "Processing full contact group notification with '{0}' items '{1}' as a first-time notification as the local user '{2}' is not UCS enabled. The existing contacts are '{3}'.",
                        contactGroupNotificationEventArgs.Contacts.Count(),
                        contactGroupNotificationEventArgs.Contacts.Any() ? string.Join(", ", contactGroupNotificationEventArgs.Contacts.Select(contact => contact.Item.Uri)) : "<none>",
                        this.localEndpointResolver.Dependency.OwnerUri,
                        this.contacts.Any() ? string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)) : "<none>");
                    await this.HandleFirstTimeContactGroupsNotificationsReceivedAsync(contactGroupNotificationEventArgs);

                    Logger.Info("Initialization of contact group services preferences provider has completed for UCS-disabled local user '{0}' with '{1}' contacts.", this.localEndpointResolver.Dependency.OwnerUri, this.contacts.Count);
                    this.initializationTaskCompletionSource.TrySetResult(true);
                }
            }

            // Incremental notifications are sent for ContactListUpdate (not list add) notifications.
            // This should only ever occure UCS enbled endpoints.
            else
            {
                Logger.Verbose(
                    "Processing contact group notification with '{0}' items '{1}'. The existing contacts are '{2}'.",
                    contactGroupNotificationEventArgs.Contacts.Count(),
                    contactGroupNotificationEventArgs.Contacts.Any() ? string.Join(", ", contactGroupNotificationEventArgs.Contacts.Select(contact => contact.Item.Uri)) : "<none>",
                    this.contacts.Any() ? string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)) : "<none>");
                // Non-full notifications take the incremental path regardless of the UCS setting.
                this.HandleNonUcsContactGroupNotificationsReceivedNotFirstTime(contactGroupNotificationEventArgs);
            }
        }

        private void HandleNonUcsContactGroupNotificationsReceivedNotFirstTime(
            WrappedContactGroupNotificationEventArgs contactGroupNotificationEventArgs)
        {
            foreach (var wrappedNotificationItem in contactGroupNotificationEventArgs.Contacts)
            {
                Logger.Verbose(
                    "Processing contact group '{0}' notification item for contact '{1}'.",
                    wrappedNotificationItem.Operation,
                    wrappedNotificationItem.Item.Uri);

                switch (wrappedNotificationItem.Operation)
                {
                    case WrappedPublishOperation.Add:

                        // TryAdd fails for a URI already held, so a repeated add notification
                        // raises no second event.
                        var wasAdded = this.contacts.TryAdd(wrappedNotificationItem.Item.Uri, wrappedNotificationItem.Item);
                        if (wasAdded)
                        {
                            Logger.Verbose("Notifying of addition of contact '{0}' as it was added. The contacts are now '{1}'.", wrappedNotificationItem.Item.Uri, string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)));
                            // NotifyEventReceived returns true when a pending add operation was
                            // waiting for this URI and consumes that signal. In that case the
                            // operation reports the result itself, and raising ContactAdded as
                            // well would report the contact twice.
                            var requiresNotification = !this.eventReceivalProvider.NotifyEventReceived(wrappedNotificationItem.Item.Uri);
                            if (requiresNotification)
                            {
                                Logger.Verbose("Declaring addition of contact '{0}' as it was not consumed by a pending operation.", wrappedNotificationItem.Item.Uri);
                                EventUtilities.SafeRaise(this, ref this.ContactAdded, new ContactAddedEventArgs(CreateContactPreference(wrappedNotificationItem.Item)));
                            }
                            else
                            {
                                Logger.Verbose("Abandoning declaring addition of contact '{0}' as it was consumed by a pending operation.", wrappedNotificationItem.Item.Uri);
                            }
                        }
                        else
                        {
                            Logger.Verbose("Abandoning notifying of addition of contact '{0}' as it was not added. The contacts are currently '{1}'.", wrappedNotificationItem.Item.Uri, this.contacts.Any() ? string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)) : "<none>");
                        }
                        break;

                    case WrappedPublishOperation.Delete:

                        // An event is raised only when the contact was actually present; a delete
                        // for an unknown URI is logged and ignored.
                        var wasRemoved = this.contacts.TryRemove(wrappedNotificationItem.Item.Uri, out WrappedContact _);
                        if (wasRemoved)
                        {
                            Logger.Verbose("Notifying of removal of contact '{0}' as it was removed. The contacts are now '{1}'.", wrappedNotificationItem.Item.Uri, this.contacts.Any() ? string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)) : "<none>");
                            EventUtilities.SafeRaise(this, ref this.ContactRemoved, new ContactRemovedEventArgs(CreateContactPreference(wrappedNotificationItem.Item)));
                        }
                        else
                        {
                            Logger.Verbose("Abandoning notifying of removal of contact '{0}' as it was not removed. The contacts are currently '{1}'.", wrappedNotificationItem.Item.Uri, this.contacts.Any() ? string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)) : "<none>");
                        }
                        break;

                    case WrappedPublishOperation.Update:

                        // Update if present or add if not.
                        var added = false;
                        var currentNotification = wrappedNotificationItem;
                        // The flag is set only inside the add factory, so it is true only when the
                        // URI was new. An update to a known contact replaces the stored item
                        // without raising any event.
                        this.contacts.AddOrUpdate(
                            wrappedNotificationItem.Item.Uri,
                            s =>
                            {
                                added = true;
                                return currentNotification.Item;
                            },
                            (s, contact) =>
                            {
                                return currentNotification.Item;
                            });
                        // The receival key is normalized here, while the Add case above passes the
                        // raw URI. A pending operation only matches if it registered the same
                        // form.
                        var receivalKey = ChatIdHelper.NormalizeAndValidate(wrappedNotificationItem.Item.Uri, ChatType.Private);
                        if (added)
                        {
                            Logger.Verbose("Notifying of addition of contact '{0}' from update operation as it was added. The contacts are now '{1}'.", wrappedNotificationItem.Item.Uri, string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)));
                            var requiresNotification = !this.eventReceivalProvider.NotifyEventReceived(receivalKey);
                            if (requiresNotification)
                            {
                                Logger.Verbose("Declaring addition of contact '{0}' from update operation as it was not consumed by a pending operation.", wrappedNotificationItem.Item.Uri);
                                EventUtilities.SafeRaise(this, ref this.ContactAdded, new ContactAddedEventArgs(CreateContactPreference(wrappedNotificationItem.Item)));
                            }
                            else
                            {
                                Logger.Verbose("Abandoning declaring addition of contact '{0}' from update operation as it was consumed by a pending operation.", wrappedNotificationItem.Item.Uri);
                            }
                        }
                        else
                        {
                            Logger.Verbose("Abandoning notifying of addition of contact '{0}' from update operation as it was not added. The contacts are currently '{1}'.", wrappedNotificationItem.Item.Uri, this.contacts.Any() ? string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)) : "<none>");
                        }
                        break;
                }
            }
        }
        
        /// <summary>
        /// Handles when a first time contact group notification is received.
        /// </summary>
        /// <param name="contactGroupNotificationEventArgs">
        /// The contact notification event arguments.
        /// </param>
        private async Task HandleFirstTimeContactGroupsNotificationsReceivedAsync(
            WrappedContactGroupNotificationEventArgs contactGroupNotificationEventArgs)
        {
            if (!((IWrappedUserEndpoint)this.localEndpointResolver.Dependency).ContactGroupServices.UcsEnabled)
            {
                // If there are no existing contact groups for the endpoint, then create a new contact group.
                // This allows for all contacts to be enumerated and also automatically forwards presence information for contacts.
                // Note that UCS enabled users always have 1 contact group by default, while non-UCS enabled users may have 0 contact groups.
                if (!contactGroupNotificationEventArgs.Groups.Any())
                {
                    Logger.Verbose("Creating a new default contact group with name '{0}' for local user '{1}' as there are no existing contact groups and the user is not UCS-enabled.", "~", this.localEndpointResolver.Dependency.OwnerUri);
                    try
                    {
                        await ((IWrappedUserEndpoint)this.localEndpointResolver.Dependency).ContactGroupServices.AddContactGroupAsync("~", string.Empty);

                        Logger.Info("Created a new default contact group with name '{0}' for local user '{1}' as there were no existing contact groups and the user is not UCS-enabled.", "~", this.localEndpointResolver.Dependency.OwnerUri);
                    }
                    catch (InvalidOperationException exception)
                    {
                        HandleInitializeDefaultContactGroupFailure(exception);
                    }
                    catch (WrappedPublishSubscribeException exception)
                    {
                        HandleInitializeDefaultContactGroupFailure(exception);
                    }
                    catch (WrappedOperationFailureException exception)
                    {
                        HandleInitializeDefaultContactGroupFailure(exception);
                    }
                    catch (WrappedRealTimeException exception)
                    {
                        HandleInitializeDefaultContactGroupFailure(exception);
                    }
                }
                else
                {
                    Logger.Verbose("Skipping creating a new default contact group for local user '{0}' as there are '{1}' existing contact groups.", this.localEndpointResolver.Dependency.OwnerUri, contactGroupNotificationEventArgs.Groups.Count());
                }
            }
            else
            {
                Logger.Verbose("Skipping creating a new default contact group for local user '{0}' as the user is UCS-enabled.", this.localEndpointResolver.Dependency.OwnerUri);
            }

            // We want the initial population of contacts to be aware that it is not a new addition.
            foreach (var contactPublishNotificationItem in contactGroupNotificationEventArgs.Contacts)
            {
                Logger.Verbose(
                    "Processing initial contact group '{0}' notification item for contact '{1}'.",
                    contactPublishNotificationItem.Operation,
                    contactPublishNotificationItem.Item.Uri);

                switch (contactPublishNotificationItem.Operation)
                {
                    case WrappedPublishOperation.Add:

                        // Ensure we don't notify of an addition for this first notification.
                        this.eventReceivalProvider.NotifyEventReceived(contactPublishNotificationItem.Item.Uri);
                        this.contacts.TryAdd(contactPublishNotificationItem.Item.Uri, contactPublishNotificationItem.Item);
                        break;

                    case WrappedPublishOperation.Delete:

                        this.contacts.TryRemove(
                            contactPublishNotificationItem.Item.Uri,
                            out WrappedContact _);
                        break;

                    case WrappedPublishOperation.Update:

                        // Update if present or add if not.
                        var currentNotification = contactPublishNotificationItem;
                        // No ContactAdded or ContactRemoved events are raised while building the
                        // initial list; consumers are expected to read it through
                        // LoadContactsAsync.
                        this.contacts.AddOrUpdate(
                            contactPublishNotificationItem.Item.Uri,
                            s =>
                            {
                                return currentNotification.Item;
                            },
                            (s, contact) =>
                            {
                                return currentNotification.Item;
                            });
                        break;
                }
            }
        }

        /// <summary>
        /// Handles when a notification is received from a UCS-enabled roster.
        /// </summary>
        /// <param name="contactGroupNotificationEventArgs">
        /// The contact notification event arguments.
        /// </param>
        private void HandleUcsContactGroupsNotificationsReceived(
            WrappedContactGroupNotificationEventArgs contactGroupNotificationEventArgs)
        {
            // A null contact set leaves the current list and events untouched, since nothing can
            // be diffed against it.
            if (contactGroupNotificationEventArgs.Contacts == null)
            {
                // If a null contacts dataset is received, we don't know what's changed so just report the old dataset as being unchanged.
                Logger.Verbose("Abandoning processing UCS contact group notification for local user '{0}' as no contacts were provided.", this.localEndpointResolver.Dependency.OwnerUri);
                return;
            }

            // Compute removal diff by finding existing contacts with no mapping to a new contact URI.
            var contactsToRemove = this.contacts
                .Where(cg => contactGroupNotificationEventArgs.Contacts.All(c => !c.Item.Uri.Equals(cg.Key, StringComparison.Ordinal)))
                .ToList();

            Logger.Verbose(
                "Removing '{0}' contacts for local user '{1}' from diff of notification with '{2}' contacts against '{3}' existing contacts.",
                contactsToRemove.Count,
                this.localEndpointResolver.Dependency.OwnerUri,
                contactGroupNotificationEventArgs.Contacts.Count(),
                this.contacts.Count);

            foreach (var contactToRemove in contactsToRemove)
            {
                this.contacts.TryRemove(contactToRemove.Key, out WrappedContact _);
                Logger.Verbose("Notifying of removal of contact '{0}' from full-notification diff. The contacts are now '{1}'.", contactToRemove.Key, this.contacts.Any() ? string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)) : "<none>");
                // The removed event carries the stored contact, so its display name is the one
                // held before removal.
                EventUtilities.SafeRaise(this, ref this.ContactRemoved, new ContactRemovedEventArgs(CreateContactPreference(contactToRemove.Value)));
            }

            // Compute addition diff by finding new contacts with no mapping to existing contact URI.
            var contactsToAdd = contactGroupNotificationEventArgs.Contacts
                .Where(cg => this.contacts.All(c => !c.Key.Equals(cg.Item.Uri, StringComparison.Ordinal)))
                .ToList();

            Logger.Verbose(
                "Adding '{0}' contacts for local user '{1}' from diff of notification with '{2}' contacts against '{3}' existing contacts.",
                contactsToAdd.Count,
                this.localEndpointResolver.Dependency.OwnerUri,
                contactGroupNotificationEventArgs.Contacts.Count(),
                this.contacts.Count);
            foreach (var contactToAdd in contactsToAdd)
            {
                // Additions from the diff always raise ContactAdded and never consult the event
                // receival provider, unlike incremental notifications.
                this.contacts.TryAdd(contactToAdd.Item.Uri, contactToAdd.Item);
                Logger.Verbose("Notifying of addition of contact '{0}' from full-notification diff. The contacts are now '{1}'.", contactToAdd.Item.Uri, string.Join(", ", this.contacts.Values.Select(contact => contact.Uri)));

                EventUtilities.SafeRaise(this, ref this.ContactAdded, new ContactAddedEventArgs(CreateContactPreference(contactToAdd.Item)));
            }
        }

        /// <summary>
        /// Ensures that the endpoint is established before allowing a sensitive operation to succeed.
        /// </summary>
        /// <param name="description">
        /// A description of the operation being asserted.
        /// </param>
        private void AssertEndpointEstablished(string description)
        {
            AssertionHelper.NotNull(description, nameof(description));

            if (!this.localEndpointResolver.EndpointIsEstablished)
            {
                // Load, add and remove all throw here before the endpoint is up, rather than
                // waiting for it.
                throw new InvalidOperationException("Cannot " + description + " as the endpoint is not established.");
            }
        }
    }
}
