/*
 * Routes every preferences load and save through one of three operation buffers, using a strategy
 * bundle that arrives later through the provider's DependencyAvailable event; until the bundle is
 * set, each public operation throws InvalidOperationException. Each request is wrapped with
 * AsyncOperationFactory and enqueued. Dock, group, contact and filter work goes to one buffer
 * tagged with an int, invitation work goes to a buffer without metadata, and custom preferences go
 * to a buffer tagged with their key. When the buffer finishes, the result is read from the
 * operation's Promise. Change notifications from the individual strategies are re-raised from this
 * manager, and Dispose cancels all three buffers before unsubscribing and disposing the strategies
 * and the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Preferences
{
    /// <summary>
    /// Every public operation checks that the bundle has arrived and only then checks the disposal
    /// flag. A manager disposed before its bundle arrived therefore reports the missing bundle
    /// rather than disposal.
    /// </summary>
    internal sealed class PreferencesManager : IPreferencesManager
    {
        /// <summary>
        /// These events are raised only by relaying the matching strategy events bound in
        /// BindStrategyEventHandlers, with this manager as the sender.
        /// </summary>
        public event EventHandler<ContactAddedEventArgs> ContactAdded;
        public event EventHandler<ContactRemovedEventArgs> ContactRemoved;
        public event EventHandler<GroupAddedEventArgs> GroupAdded;
        public event EventHandler<GroupRemovedEventArgs> GroupRemoved;
        public event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead;
        public event EventHandler<FilterAddedEventArgs> FilterAdded;
        public event EventHandler<FilterRemovedEventArgs> FilterRemoved;
        public event EventHandler<FilterUpdatedEventArgs> FilterUpdated;
        public event EventHandler<InvitationReceivedEventArgs> InvitationReceived;
        public event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead;

        /// <summary>
        /// Shared by dock, group, contact and filter operations. The int passed with each enqueue
        /// is 7 for dock load/save, 1 for groups, 2 for contacts and 4 for filters.
        /// </summary>
        private readonly IMetadataBasedAsyncOperationBuffer<int> dockPreferencesAsyncOperationBuffer;
        /// <summary>
        /// Used only for invitation loads and mark-as-read, through the EnqueueUpdate overload that
        /// passes no metadata.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer invitationsAsyncOperationBuffer;
        /// <summary>
        /// Tagged with the custom preference key, so each key is enqueued as its own operation.
        /// </summary>
        private readonly IMetadataBasedAsyncOperationBuffer<string> customPreferencesAsyncOperationBuffer;
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Preferences manager");

        private readonly IPreferencesStrategyBundleProvider preferencesBundleStrategyProvider;
        /// <summary>
        /// Null until OnPreferencesStrategyBundleAvailable runs; AssertPreferencesBundleIsAvailable
        /// guards every use in the public operations.
        /// </summary>
        private IPreferencesStrategyBundle preferencesStrategyBundle;

        public PreferencesManager(
            IMetadataBasedAsyncOperationBuffer<int> dockPreferencesAsyncOperationBuffer,
            ISimpleAsyncOperationBuffer invitationsAsyncOperationBuffer,
            IMetadataBasedAsyncOperationBuffer<string> customPreferencesAsyncOperationBuffer,
            IPreferencesStrategyBundleProvider preferencesBundleStrategyProvider)
        {
            AssertionHelper.NotNull(dockPreferencesAsyncOperationBuffer, "dockPreferencesAsyncOperationBuffer");
            AssertionHelper.NotNull(invitationsAsyncOperationBuffer, "invitationsAsyncOperationBuffer");
            AssertionHelper.NotNull(customPreferencesAsyncOperationBuffer, "customPreferencesAsyncOperationBuffer");
            AssertionHelper.NotNull(preferencesBundleStrategyProvider, "preferencesBundleStrategyProvider");

            this.dockPreferencesAsyncOperationBuffer = dockPreferencesAsyncOperationBuffer;
            this.invitationsAsyncOperationBuffer = invitationsAsyncOperationBuffer;
            this.customPreferencesAsyncOperationBuffer = customPreferencesAsyncOperationBuffer;
            this.preferencesBundleStrategyProvider = preferencesBundleStrategyProvider;

            // Nothing is loaded here; the bundle is picked up only when the provider raises
            // DependencyAvailable, so callers must wait for that before calling any operation.
            this.preferencesBundleStrategyProvider.DependencyAvailable += OnPreferencesStrategyBundleAvailable;
        }

        public Task<IDockStructure> LoadDockAsync(bool forceLatest)
        {
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot load the dock as preferences manager has been disposed.");

            // The lambda reads the bundle field when the buffer runs the operation, not when it is
            // enqueued; forceLatest is handed in as the operation argument fl.
            return EnqueueUpdate(
                this.dockPreferencesAsyncOperationBuffer,
                AsyncOperationFactory.FromFunction(
                    async fl =>
                    {
                        Logger.Verbose("Processing queued load of dock preferences.");

                        return
                            await this.preferencesStrategyBundle.PreferencesMergingStrategy.LoadMergedDockAsync(
                                fl);
                    },
                    forceLatest),
                7);
        }

        /// <summary>
        /// Shares the dock buffer with the tag 1, the same value the group add, remove and
        /// mark-as-read operations use.
        /// </summary>
        public Task<IEnumerable<IGroupPreference>> LoadGroupPreferencesAsync(bool forceLatest)
        {
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot load group preferences as preferences manager has been disposed.");

            return EnqueueUpdate(
                this.dockPreferencesAsyncOperationBuffer,
                AsyncOperationFactory.FromFunction(
                    async fl =>
                    {
                        Logger.Verbose("Processing queued load of group preferences.");

                        return await this.preferencesStrategyBundle.GroupPreferencesStrategy.LoadGroupsAsync(fl);
                    },
                    forceLatest),
                1);
        }

        public Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest)
        {
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot load invitations as preferences manager has been disposed.");

            // Goes through the metadata-free overload, so invitation loads and
            // MarkInvitationsAsReadAsync are queued on the invitations buffer without any tag.
            return EnqueueUpdate(
                this.invitationsAsyncOperationBuffer,
                AsyncOperationFactory.FromFunction(
                    async fl =>
                    {
                        Logger.Verbose("Processing queued load of invitation preferences.");

                        return await this.preferencesStrategyBundle.InvitationPreferencesStrategy.LoadInvitationsAsync(fl);
                    },
                    forceLatest));
        }

        /// <summary>
        /// Shares the dock buffer with the tag 2, the same value AddContactsAsync and
        /// RemoveContactsAsync use.
        /// </summary>
        public Task<IEnumerable<IContactPreference>> LoadContactPreferencesAsync(bool forceLatest)
        {
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot load contact preferences as preferences manager has been disposed.");

            return EnqueueUpdate(
                this.dockPreferencesAsyncOperationBuffer,
                AsyncOperationFactory.FromFunction(
                    async fl =>
                    {
                        Logger.Verbose("Processing queued load of contact preferences.");

                        return await this.preferencesStrategyBundle.ContactPreferencesStrategy.LoadContactsAsync(fl);
                    },
                    forceLatest),
                2);
        }

        /// <summary>
        /// Shares the dock buffer with the tag 4, the same value the filter add, remove and update
        /// operations use.
        /// </summary>
        public Task<IEnumerable<IFilterPreference>> LoadFilterPreferencesAsync(bool forceLatest)
        {
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot load filter preferences being disposed.");

            return EnqueueUpdate(
                this.dockPreferencesAsyncOperationBuffer,
                AsyncOperationFactory.FromFunction(
                    async fl =>
                    {
                        Logger.Verbose("Processing queued load of filter preferences.");

                        return await this.preferencesStrategyBundle.FilterPreferencesStrategy.LoadFiltersAsync(fl);
                    },
                    forceLatest),
                4);
        }

        /// <summary>
        /// Starts one queued load per key, waits for all of them, then drops keys whose loaded
        /// value is null. For example, keys "a" and "b", where "b" loads null, give a dictionary
        /// holding only "a". An empty key list gives an empty dictionary.
        /// </summary>
        public async Task<IDictionary<string, string>> LoadCustomPreferencesAsync(IEnumerable<string> preferences, bool forceLatest)
        {
            AssertionHelper.NotNull(preferences, "preferences");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot load custom preferences as preferences manager has been disposed.");

            // Each EnqueueUpdate call starts as the dictionary is built, so all loads are queued
            // before the await below. The last lambda supplies the message used when the same key
            // appears twice.
            IDictionary<string, Task<string>> customPreferencesLoadTasksByPreferencesKey = DictionaryUtilities.ToDictionarySafe(
                preferences,
                preference => preference,
                preference => EnqueueUpdate(
                    this.customPreferencesAsyncOperationBuffer,
                    AsyncOperationFactory.FromFunction(
                        async fl =>
                        {
                            Logger.Verbose("Processing queued load of custom preferences for custom preference key '{0}'.", preference);

                            return
                                await this.preferencesStrategyBundle.CustomPreferencesStrategy.LoadCustomPreferenceAsync(preference, forceLatest);
                        },
                        forceLatest),
                    preference),
                preference => "Cannot load duplicate '" + preference + "' custom preferences keys in the same operation.");
            
            // If any load fails, this await rethrows that failure and no dictionary is returned. A
            // cancelled load surfaces as the InvalidOperationException from EnqueueUpdate.
            await Task.WhenAll(customPreferencesLoadTasksByPreferencesKey.Values);

            // Reading Result is safe here because WhenAll above has already completed every task
            // without fault.
            return customPreferencesLoadTasksByPreferencesKey
                .Where(kvp => kvp.Value.Result != null)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Result);
        }

        public Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups)
        {
            AssertionHelper.NotNull(groups, "groups");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot add groups as preferences manager has been disposed.");

            // The group collection is bound into the operation now, but AddGroupsAsync on the
            // strategy runs only when the dock buffer reaches it.
            var operation = AsyncOperationFactory.FromFunction(this.preferencesStrategyBundle.GroupPreferencesStrategy.AddGroupsAsync, groups);

            return EnqueueUpdate(this.dockPreferencesAsyncOperationBuffer, operation, 1);
        }

        public Task RemoveGroupsAsync(IEnumerable<string> groupIds)
        {
            AssertionHelper.NotNull(groupIds, "groupIds");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot remove groups as preferences manager has been disposed.");

            var operation = AsyncOperationFactory.FromFunction(this.preferencesStrategyBundle.GroupPreferencesStrategy.RemoveGroupsAsync, groupIds);

            return EnqueueUpdate(this.dockPreferencesAsyncOperationBuffer, operation, 1);
        }

        public Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates)
        {
            AssertionHelper.NotNull(updates, "updates");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot mark groups as read as preferences manager has been disposed.");

            var operation = AsyncOperationFactory.FromFunction(this.preferencesStrategyBundle.GroupPreferencesStrategy.MarkAsReadAsync, updates);

            return EnqueueUpdate(this.dockPreferencesAsyncOperationBuffer, operation, 1);
        }

        /// <summary>
        /// The null check covers only the id argument; the operation is queued on the invitations
        /// buffer, after any invitation load already waiting there.
        /// </summary>
        public Task MarkInvitationsAsReadAsync(IInvitationId lastReadInvitationId)
        {
            AssertionHelper.NotNull(lastReadInvitationId, "lastReadInvitationId");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot mark groups as read as preferences manager has been disposed.");

            var operation = AsyncOperationFactory.FromFunction(
                this.preferencesStrategyBundle.InvitationPreferencesStrategy.MarkInvitationsAsReadAsync,
                lastReadInvitationId);

            return EnqueueUpdate(this.invitationsAsyncOperationBuffer, operation);
        }

        public Task<AddContactsResult> AddContactsAsync(IEnumerable<IContactPreference> contacts)
        {
            AssertionHelper.NotNull(contacts, "contacts");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot add contacts as preferences manager has been disposed.");

            // The contact list is passed to the operation as its argument, and the strategy's
            // AddContactsResult becomes the task's result through the operation's Promise.
            var operation = AsyncOperationFactory.FromFunction(
                (IEnumerable<IContactPreference> contactsToAdd) => this.preferencesStrategyBundle.ContactPreferencesStrategy.AddContactsAsync(contactsToAdd),
                contacts);

            return EnqueueUpdate(this.dockPreferencesAsyncOperationBuffer, operation, 2);
        }

        public Task<RemoveContactsResult> RemoveContactsAsync(IEnumerable<string> contactIds)
        {
            AssertionHelper.NotNull(contactIds, "contactIds");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot remove contacts as preferences manager has been disposed.");

            // The RemoveContactsResult reaches the caller the same way, read from the operation's
            // Promise after the dock buffer completes it.
            var operation = AsyncOperationFactory.FromFunction(
                (IEnumerable<string> contactIdsToRemove) => this.preferencesStrategyBundle.ContactPreferencesStrategy.RemoveContactsAsync(contactIdsToRemove),
                contactIds);

            return EnqueueUpdate(this.dockPreferencesAsyncOperationBuffer, operation, 2);
        }

        public Task AddFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            AssertionHelper.NotNull(filters, "filters");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot add filters as preferences manager has been disposed.");

            // Add, remove and update of filters all use the tag 4 on the dock buffer, together
            // with LoadFilterPreferencesAsync.
            var operation = AsyncOperationFactory.FromFunction(
                this.preferencesStrategyBundle.FilterPreferencesStrategy.AddFiltersAsync,
                filters);

            return EnqueueUpdate(this.dockPreferencesAsyncOperationBuffer, operation, 4);
        }

        public Task RemoveFiltersAsync(IEnumerable<string> filterIds)
        {
            AssertionHelper.NotNull(filterIds, "filterIds");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot remove filters as preferences manager has been disposed.");

            var operation = AsyncOperationFactory.FromFunction(
                this.preferencesStrategyBundle.FilterPreferencesStrategy.RemoveFiltersAsync,
                filterIds);

            return EnqueueUpdate(this.dockPreferencesAsyncOperationBuffer, operation, 4);
        }

        public Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            AssertionHelper.NotNull(filters, "filters");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot update filters as preferences manager has been disposed.");

            var operation = AsyncOperationFactory.FromFunction(
                this.preferencesStrategyBundle.FilterPreferencesStrategy.UpdateFiltersAsync,
                filters);

            return EnqueueUpdate(this.dockPreferencesAsyncOperationBuffer, operation, 4);
        }

        public Task SaveDockAsync(IDockStructure dockStructure)
        {
            AssertionHelper.NotNull(dockStructure, "dockStructure");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot save the dock as preferences manager has been disposed.");

            // Saving uses the merging strategy and the same tag 7 as LoadDockAsync.
            return EnqueueUpdate(
                this.dockPreferencesAsyncOperationBuffer,
                AsyncOperationFactory.FromFunction(this.preferencesStrategyBundle.PreferencesMergingStrategy.MergeAndSaveDockAsync, dockStructure),
                7);
        }

        public Task SaveCustomPreferencesAsync(IDictionary<string, string> preferences)
        {
            AssertionHelper.NotNull(preferences, "preferences");
            AssertPreferencesBundleIsAvailable();
            disposalFlag.AssertNotDisposed("Cannot save custom preferences as preferences manager has been disposed.");

            // Every value is checked before any save is queued, so one null value rejects the
            // whole call and nothing is enqueued.
            if (preferences.Any(preferencesKeyValuePair => preferencesKeyValuePair.Value == null))
            {
                throw new ArgumentNullException("preferences", "A preference key value cannot be null.");
            }

            List<Task> preferenceSavingTasks = new List<Task>();

            // Each key is queued separately under its own key as metadata. For two keys, two
            // operations are enqueued and the returned task completes only when both have
            // finished.
            foreach (KeyValuePair<string, string> keyValuePair in preferences)
            {
                IAsyncOperation<object> operation = AsyncOperationFactory.FromFunction(
                    this.preferencesStrategyBundle.CustomPreferencesStrategy.SaveCustomPreferenceAsync,
                    keyValuePair.Key,
                    keyValuePair.Value);

                preferenceSavingTasks.Add(EnqueueUpdate(this.customPreferencesAsyncOperationBuffer, operation, keyValuePair.Key));
            }

            // WhenAll faults if any single save fails, but the other queued saves are not
            // withdrawn and still run.
            return Task.WhenAll(preferenceSavingTasks);
        }

        public void Dispose()
        {
            // TrySet lets only the first Dispose call cancel the buffers and release the
            // strategies; later calls do nothing.
            if (disposalFlag.TrySet())
            {
                // Cancelling the buffers makes pending EnqueueUpdate calls fail, which they report
                // to their callers as InvalidOperationException.
                this.dockPreferencesAsyncOperationBuffer.CancelAll(true);
                this.customPreferencesAsyncOperationBuffer.CancelAll(true);
                this.invitationsAsyncOperationBuffer.CancelAll(true);
                // Runs after the buffers are cancelled, so strategies are disposed only once no
                // further queued work will be started for them.
                UnbindEventHandlersAndDisposeChildren();
            }
        }

        /// <summary>
        /// Awaits the buffer's task for this operation and then returns the value from the
        /// operation's own Promise. The buffer only sequences the work; the result comes from the
        /// operation itself.
        /// </summary>
        private static async Task<TResult> EnqueueUpdate<TResult, TMetadata>(
            IMetadataBasedAsyncOperationBuffer<TMetadata> asyncOperationBuffer,
            IAsyncOperation<TResult> asyncOperation,
            TMetadata metadata)
        {
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
            AssertionHelper.NotNull(asyncOperation, "asyncOperation");

            try
            {
                await asyncOperationBuffer.EnqueueAsync(asyncOperation, metadata);
            }
            catch (TaskCanceledException e)
            {
                throw new InvalidOperationException(
                    "Could not complete asynchronous operation as it has been cancelled. See the inner exception for details.",
                    e);
            }

            // Reached only after EnqueueAsync completed without cancellation, which is the point
            // at which the operation's Promise is read.
            return asyncOperation.Promise.Result;
        }

        /// <summary>
        /// Same flow as the metadata overload, for buffers such as the invitations buffer that take
        /// no tag.
        /// </summary>
        private static async Task<TResult> EnqueueUpdate<TResult>(
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            IAsyncOperation<TResult> asyncOperation)
        {
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
            AssertionHelper.NotNull(asyncOperation, "asyncOperation");

            try
            {
                await asyncOperationBuffer.EnqueueAsync(asyncOperation);
            }
            catch (TaskCanceledException e)
            {
                throw new InvalidOperationException(
                    "Could not complete asynchronous operation as it has been cancelled. See the inner exception for details.",
                    e);
            }

            return asyncOperation.Promise.Result;
        }

        /// <summary>
        /// Does not check disposal; a disposed manager still holds its bundle, so callers follow
        /// this with the disposal flag check.
        /// </summary>
        private void AssertPreferencesBundleIsAvailable()
        {
            if (this.preferencesStrategyBundle == null)
            {
                throw new InvalidOperationException("Cannot perform preferences operation as the preferences strategy bundle has not been made available.");
            }
        }

        /// <summary>
        /// Must be called only after the bundle field is assigned, because each line dereferences
        /// it.
        /// </summary>
        private void BindStrategyEventHandlers()
        {
            this.preferencesStrategyBundle.ContactPreferencesStrategy.ContactAdded += OnContactAdded;
            this.preferencesStrategyBundle.ContactPreferencesStrategy.ContactRemoved += OnContactRemoved;
            this.preferencesStrategyBundle.GroupPreferencesStrategy.GroupAdded += OnGroupAdded;
            this.preferencesStrategyBundle.GroupPreferencesStrategy.GroupRemoved += OnGroupRemoved;
            this.preferencesStrategyBundle.GroupPreferencesStrategy.GroupMarkedAsRead += OnGroupMarkedAsRead;
            this.preferencesStrategyBundle.InvitationPreferencesStrategy.InvitationReceived += OnInvitationReceived;
            this.preferencesStrategyBundle.InvitationPreferencesStrategy.InvitationMarkedAsRead += OnInvitationMarkedAsRead;
            this.preferencesStrategyBundle.FilterPreferencesStrategy.FilterAdded += OnFilterAdded;
            this.preferencesStrategyBundle.FilterPreferencesStrategy.FilterRemoved += OnFilterRemoved;
            this.preferencesStrategyBundle.FilterPreferencesStrategy.FilterUpdated += OnFilterUpdated;
        }

        /// <summary>
        /// The bundle may still be null if the provider never raised DependencyAvailable, so the
        /// strategies are touched only when it exists. Each strategy is unsubscribed before it is
        /// disposed.
        /// </summary>
        private void UnbindEventHandlersAndDisposeChildren()
        {
            if (this.preferencesStrategyBundle != null)
            {
                this.preferencesStrategyBundle.ContactPreferencesStrategy.ContactAdded -= OnContactAdded;
                this.preferencesStrategyBundle.ContactPreferencesStrategy.ContactRemoved -= OnContactRemoved;
                this.preferencesStrategyBundle.ContactPreferencesStrategy.Dispose();
                this.preferencesStrategyBundle.GroupPreferencesStrategy.GroupAdded -= OnGroupAdded;
                this.preferencesStrategyBundle.GroupPreferencesStrategy.GroupRemoved -= OnGroupRemoved;
                this.preferencesStrategyBundle.GroupPreferencesStrategy.GroupMarkedAsRead -= OnGroupMarkedAsRead;
                this.preferencesStrategyBundle.GroupPreferencesStrategy.Dispose();
                this.preferencesStrategyBundle.InvitationPreferencesStrategy.InvitationReceived -= OnInvitationReceived;
                this.preferencesStrategyBundle.InvitationPreferencesStrategy.InvitationMarkedAsRead -= OnInvitationMarkedAsRead;
                this.preferencesStrategyBundle.InvitationPreferencesStrategy.Dispose();
                this.preferencesStrategyBundle.FilterPreferencesStrategy.FilterAdded -= OnFilterAdded;
                this.preferencesStrategyBundle.FilterPreferencesStrategy.FilterRemoved -= OnFilterRemoved;
                this.preferencesStrategyBundle.FilterPreferencesStrategy.FilterUpdated -= OnFilterUpdated;
                this.preferencesStrategyBundle.FilterPreferencesStrategy.Dispose();
            }

            // The provider is always unsubscribed and disposed, whether or not a bundle ever
            // arrived.
            this.preferencesBundleStrategyProvider.DependencyAvailable -= OnPreferencesStrategyBundleAvailable;
            this.preferencesBundleStrategyProvider.Dispose();
        }

        /// <summary>
        /// Each relay handler passes this manager as the sender, so subscribers never see the
        /// strategy that raised the original event.
        /// </summary>
        private void OnInvitationMarkedAsRead(object sender, InvitationMarkedAsReadEventArgs invitationMarkedAsReadEventArgs)
        {
            EventUtilities.SafeRaise(this, ref InvitationMarkedAsRead, invitationMarkedAsReadEventArgs);
        }

        private void OnInvitationReceived(object sender, InvitationReceivedEventArgs invitationReceivedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref InvitationReceived, invitationReceivedEventArgs);
        }

        private void OnFilterUpdated(object sender, FilterUpdatedEventArgs filterUpdatedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref FilterUpdated, filterUpdatedEventArgs);
        }

        private void OnFilterRemoved(object sender, FilterRemovedEventArgs filterRemovedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref FilterRemoved, filterRemovedEventArgs);
        }

        private void OnFilterAdded(object sender, FilterAddedEventArgs filterAddedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref FilterAdded, filterAddedEventArgs);
        }

        private void OnGroupMarkedAsRead(object sender, GroupMarkedAsReadEventArgs groupMarkedAsReadEventArgs)
        {
            EventUtilities.SafeRaise(this, ref GroupMarkedAsRead, groupMarkedAsReadEventArgs);
        }

        private void OnGroupRemoved(object sender, GroupRemovedEventArgs groupRemovedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref GroupRemoved, groupRemovedEventArgs);
        }

        private void OnGroupAdded(object sender, GroupAddedEventArgs groupAddedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref GroupAdded, groupAddedEventArgs);
        }

        private void OnContactRemoved(object sender, ContactRemovedEventArgs contactRemovedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref ContactRemoved, contactRemovedEventArgs);
        }

        private void OnContactAdded(object sender, ContactAddedEventArgs contactAddedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref ContactAdded, contactAddedEventArgs);
        }

        /// <summary>
        /// Stores the provider's current dependency and then subscribes to its strategies; the
        /// assignment must come first because BindStrategyEventHandlers reads the field.
        /// </summary>
        private void OnPreferencesStrategyBundleAvailable(object sender, EventArgs eventArgs)
        {
            this.preferencesStrategyBundle = this.preferencesBundleStrategyProvider.Dependency;
            BindStrategyEventHandlers();
        }
    }
}
