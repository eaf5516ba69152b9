/*
 * Wraps another connector and keeps a mobile client's contact and group preferences in two
 * in-memory dictionaries. The dictionaries are keyed by ID, ignoring case, loaded once from a
 * package loader and written back through a preferences saver. Each public preference method first
 * awaits the shared lazy initialization, then runs its read or change as an operation enqueued on
 * the operation buffer, so after loading the dictionaries are touched only inside such operations.
 * Changes are collected, applied to the dictionaries and followed by a snapshot that the saver
 * schedules, and log off awaits the saver's flush before logging off the wrapped connector.
 * Marking as read forwards contact updates to the wrapped connector, stores group read positions
 * here and passes them to an overridable hook, while subclasses supply the last read IDs used when
 * groups are loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using IGroupMetadata = CaldaVex.Core.Collaboration.Model.Groups.IGroupMetadata;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences;

/// <summary>
/// Provides an abstract base for <see cref="T:CaldaVex.Core.Collaboration.Connectors.IConnector" /> implementations that are mobile applications.
/// </summary>
internal abstract class AbstractMobilePreferencesConnector : AbstractDecoratorConnector
{
    /// <summary>
    /// Queue through which every preference read and change runs after initialization; disposal
    /// cancels whatever is left in it.
    /// </summary>
    private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
    /// <summary>
    /// Receives a full snapshot package after each applied change, and is flushed by LogOffAsync
    /// before the wrapped connector logs off.
    /// </summary>
    private readonly IPreferencesSaver<MobilePreferencesPackage> preferencesPackageSaver;
    /// <summary>
    /// Read only by DoInitializeAsync, to seed both dictionaries.
    /// </summary>
    private readonly IPreferencesPackageLoader<MobilePreferencesPackage> preferencesPackageLoader;
    /// <summary>
    /// With the default thread-safety mode of Lazy, DoInitializeAsync runs at most once and every
    /// caller awaits the same task, so a failed load is cached and rethrown on every later call
    /// rather than retried.
    /// </summary>
    private readonly Lazy<Task> initializationTask;

    /// <summary>
    /// Null until initialization finishes; keyed by contact ID with an ordinal case-insensitive
    /// comparer, so IDs differing only in case share one entry.
    /// </summary>
    private IDictionary<string, MobileContactPreference> mobileContactPreferencesById = null!;
    /// <summary>
    /// Same lifetime and key comparer as the contact dictionary, keyed by group ID.
    /// </summary>
    private IDictionary<string, MobileGroupPreference> mobileGroupPreferencesById = null!;

    /// <summary>
    /// Gets the last read message IDs for the given mobile group preferences.
    /// </summary>
    protected abstract Task<IReadOnlyDictionary<string, IMessageId?>> GetLastReadIdsAsync(IReadOnlyDictionary<string, MobileGroupPreference> mobileGroupPreferencesByGroupId);

    /// <summary>
    /// Initialises a new instance of the <see cref="AbstractMobilePreferencesConnector" /> class.
    /// </summary>
    /// <param name="connector">
    /// The <see cref="T:CaldaVex.Core.Collaboration.Connectors.IConnector" />.
    /// </param>
    /// <param name="instanceName">
    /// The instance name for logging purposes.
    /// </param>
    /// <param name="preferencesPackageSaver">
    /// The <see cref="IPreferencesSaver{TPackage}"/>.
    /// </param>
    /// <param name="preferencesPackageLoader">
    /// The <see cref="IPreferencesPackageLoader{TPackage}"/>.
    /// </param>
    /// <param name="asyncOperationBuffer">
    /// The <see cref="ISimpleAsyncOperationBuffer" />.
    /// </param>
    protected AbstractMobilePreferencesConnector(
        IShimmableConnector connector,
        string instanceName,
        IPreferencesSaver<MobilePreferencesPackage> preferencesPackageSaver,
        IPreferencesPackageLoader<MobilePreferencesPackage> preferencesPackageLoader,
        ISimpleAsyncOperationBuffer asyncOperationBuffer)
        : base(connector, instanceName)
    {
        AssertionHelper.NotNull(preferencesPackageLoader, nameof(preferencesPackageLoader));
        AssertionHelper.NotNull(preferencesPackageSaver, nameof(preferencesPackageSaver));
        AssertionHelper.NotNull(asyncOperationBuffer, nameof(asyncOperationBuffer));

        this.preferencesPackageSaver = preferencesPackageSaver;
        this.preferencesPackageLoader = preferencesPackageLoader;
        this.asyncOperationBuffer = asyncOperationBuffer;
        // Only the factory is stored here; nothing is loaded until the first call to
        // EnsureInitializedAsync.
        this.initializationTask = new Lazy<Task>(this.DoInitializeAsync);
    }

    /// <inheritdoc/>
    public override async Task<IEnumerable<IGroupPreference>> LoadGroupPreferencesAsync(bool forceLatest)
    {
        // The modality is checked before initialization, so an unsupported call fails without
        // loading the package.
        if (!this.SupportedModalities.HasFlag(SupportedModalities.GroupChat))
        {
            throw new NotSupportedException("Cannot load groups as group messaging is not enabled.");
        }

        // Initialize mobile preferences if they are not loaded
        await this.EnsureInitializedAsync();

        Logger.Verbose("Continuing loading groups after initialization of mobile preferences by enqueuing synchronized operation.");

        // Enqueue synchronized get operation
        return await this.EnqueueSychronizedOperationAsync<IEnumerable<IGroupPreference>, object?>(
            async (_) =>
            {
                Logger.Verbose("Beginning execution of synchronized operation to load groups from '{0}' mobile group preferences.", this.mobileGroupPreferencesById.Count);

                // The read-only wrapper views the live dictionary rather than a copy, which holds
                // still here because the call runs inside the queued operation.
                var lastReadIds = await this.GetLastReadIdsAsync(new ReadOnlyDictionary<string, MobileGroupPreference>(this.mobileGroupPreferencesById));

                // Each stored group yields one preference with up to two metadata items: group
                // "g1" named "Team" with an entry in lastReadIds gives a last-read item then a
                // name item, while one with neither gives an empty list. ToList runs the
                // projection inside the queued operation instead of deferring it to the caller.
                return this.mobileGroupPreferencesById
                    .Values
                    .Select(
                        (mobileGroupPreference) =>
                        {
                            var groupId = mobileGroupPreference.Id;
                            var metadata = new List<IGroupMetadata>();

                            // A key present with a null message ID still adds last-read metadata
                            // carrying null; only a missing key leaves it out.
                            if (lastReadIds.ContainsKey(groupId))
                            {
                                metadata.Add(new LastReadMessageMetadata(lastReadIds[groupId]));
                            }

                            var name = mobileGroupPreference.Name;
                            if (name is not null)
                            {
                                metadata.Add(new NameMetadata(name));
                            }

                            return new GroupPreference(groupId, metadata);
                        })
                    .ToList();
            },
            null,
            "load group preferences");
    }

    /// <inheritdoc/>
    public override async Task<IEnumerable<IContactPreference>> LoadContactPreferencesAsync(bool forceLatest)
    {
        // Instant messaging gates every contact method here, just as group chat gates every group
        // method.
        if (!this.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging))
        {
            throw new NotSupportedException("Cannot load contacts as instant messaging is not enabled.");
        }

        // Initialize mobile preferences if they are not loaded
        await this.EnsureInitializedAsync();

        Logger.Verbose("Continuing loading contacts after initialization of mobile preferences by enqueuing synchronized operation.");

        // Enqueue synchronized get operation
        return await this.EnqueueSychronizedOperationAsync<IEnumerable<IContactPreference>, object?>(
            (_) =>
            {
                Logger.Verbose("Beginning execution of synchronized operation to load contacts from '{0}' mobile contact preferences.", this.mobileContactPreferencesById.Count);

                // The contact ID comes from the dictionary key; a stored name gives one display
                // name item and no name gives none. ToList materializes the list inside the queued
                // operation.
                return Task.FromResult<IEnumerable<IContactPreference>>(this.mobileContactPreferencesById
                    .Select((contactPreference) =>
                    {
                        var contactId = contactPreference.Key;
                        var metadata = contactPreference.Value.Name is null
                                    ? Enumerable.Empty<IContactMetadata>()
                                    : new DisplayNameMetadata(contactPreference.Value.Name).ToEnumerable<IContactMetadata>();

                        return new ContactPreference(contactId, metadata);
                    })
                    .ToList());
            },
            null,
            "load contact preferences");
    }

    /// <inheritdoc/>
    public override async Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups)
    {
        AssertionHelper.NotNull(groups, nameof(groups));

        if (!this.SupportedModalities.HasFlag(SupportedModalities.GroupChat))
        {
            throw new NotSupportedException("Cannot add groups as group messaging is not enabled.");
        }

        // Initialize mobile preferences if they are not loaded
        await this.EnsureInitializedAsync();

        Logger.Verbose("Continuing adding groups after initialization of mobile preferences by enqueuing synchronized operation.");

        // Enqueue synchronized add operation
        await this.EnqueueSychronizedOperationAsync(
            (gs) =>
            {
                // gs is the groups argument, handed in as the operation state.
                Logger.Verbose("Beginning execution of synchronized operation to add '{0}' groups to '{1}' mobile group preferences.", gs.Count(), this.mobileGroupPreferencesById.Count);

                // New entries are staged here and applied only after the loop, so an invalid ID
                // thrown partway leaves the stored groups unchanged and nothing is saved.
                IDictionary<string, MobileGroupPreference> changedMobileGroupPreferencesById = new Dictionary<string, MobileGroupPreference>();
                foreach (var group in gs)
                {
                    var groupId = group.Id;
                    // Every ID must be a group chat ID according to the wrapped connector; one bad
                    // ID fails the whole request.
                    if (this.Connector.GetChatType(groupId) != ChatType.Group)
                    {
                        throw new ArgumentException(
                            "Cannot add group with invalid ID '" + groupId + "'.");
                    }

                    // Groups already stored are skipped and keep their name and last read ID. A
                    // repeated ID within the request is not checked against the staged entries, so
                    // its last occurrence sets the staged name.
                    if (this.mobileGroupPreferencesById.ContainsKey(groupId))
                    {
                        Logger.Verbose("Skipping adding group '{0}' to mobile group preferences as the group is already added.", groupId);
                        continue;
                    }

                    var name = group.Name;

                    Logger.Verbose("Adding group '{0}' to mobile group preferences with name '{1}'.", groupId, name);
                    // A newly added group starts with no last read ID.
                    changedMobileGroupPreferencesById[groupId] = new(groupId, group.Name, lastReadId: null);
                }

                // For example, adding two groups that are both already stored leaves nothing
                // staged, so no save is scheduled.
                if (!changedMobileGroupPreferencesById.Any())
                {
                    Logger.Verbose("Abandoning saving mobile preferences package for addition of '{0}' groups as no updates were applied. There are '{1}' groups and '{2}' contacts in the mobile preferences.",
                        gs.Count(),
                        this.mobileGroupPreferencesById.Count,
                        this.mobileContactPreferencesById.Count);
                    return Task.FromResult<object?>(null);
                }

                // The new total is a plain sum because every staged ID was checked to be absent
                // from the stored dictionary.
                Logger.Verbose("Applying addition of '{0}' sanitized groups from '{1}' requested additions to mobile group preferences and saving preferences package. There will now be '{2}' groups and '{3}' contacts in the mobile preferences.",
                    changedMobileGroupPreferencesById.Count,
                    gs.Count(),
                    this.mobileGroupPreferencesById.Count + changedMobileGroupPreferencesById.Count,
                    this.mobileContactPreferencesById.Count);
                // Staged entries are copied in before the snapshot is taken, so the scheduled
                // package includes them.
                foreach (var kvp in changedMobileGroupPreferencesById)
                {
                    this.mobileGroupPreferencesById[kvp.Key] = kvp.Value;
                }
                this.SaveCurrentPreferences();

                return Task.FromResult<object?>(null);
            },
            groups,
            "add groups");
    }

    /// <inheritdoc/>
    public override async Task<IncrementalOperationResult<string, IContactPreference?>> AddContactsAsync(
        IEnumerable<IContactPreference> contacts,
        IProgress<QueryProgressNotification<string, IContactPreference?>>? progressHandler)
    {
        AssertionHelper.NotNull(contacts, nameof(contacts));

        if (!this.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging))
        {
            throw new NotSupportedException("Cannot add contacts as instant messaging is not enabled.");
        }

        // Initialize mobile preferences if they are not loaded
        await this.EnsureInitializedAsync();

        Logger.Verbose("Continuing adding contacts after initialization of mobile preferences by enqueuing synchronized operation.");

        // Enqueue synchronized add operation
        return await this.EnqueueSychronizedOperationAsync(
            (cs) =>
            {
                // cs is the contacts argument, handed in as the operation state.
                Logger.Verbose("Beginning execution of synchronized operation to add '{0}' contacts to '{1}' mobile contact preferences.", cs.Count(), this.mobileContactPreferencesById.Count);

                List<IContactPreference> succeededContacts = [];
                List<IContactPreference> failedContacts = [];
                // As with groups, additions are staged and applied after the loop, so a
                // non-private ID throws with nothing stored or saved.
                IDictionary<string, MobileContactPreference> changedMobileContactPreferencesById = new Dictionary<string, MobileContactPreference>();
                foreach (var contact in cs)
                {
                    var contactId = contact.Id;
                    if (this.Connector.GetChatType(contactId) != ChatType.Private)
                    {
                        throw new ArgumentException(
                            "Cannot add contact with invalid ID '" + contactId + "'.");
                    }

                    // Unlike groups, an already present contact is reported as failed with a null
                    // exception, so callers can tell it apart from a new addition. A repeated ID in
                    // the same request is already present once its first occurrence is collected.
                    if (this.mobileContactPreferencesById.ContainsKey(contactId) || changedMobileContactPreferencesById.ContainsKey(contactId))
                    {
                        Logger.Verbose("Skipping adding contact '{0}' to mobile contact preferences as the contact is already added.", contactId);
                        failedContacts.Add(contact);
                        continue;
                    }

                    // Only the first display name item is kept; any other metadata on the contact
                    // is not stored.
                    var name = contact.Metadata
                        .OfType<DisplayNameMetadata>()
                        .FirstOrDefault()
                        ?.DisplayName;

                    Logger.Verbose("Adding contact '{0}' to mobile contact preferences with name '{1}'.", contactId, name ?? "<none>");
                    changedMobileContactPreferencesById[contactId] = new(contactId, name);
                    succeededContacts.Add(contact);
                }

                // Succeeded contacts are keyed by ID, and failed ones are grouped by ID with a
                // null exception each. For example, adding "a" (new), "b" (stored) and "a" again
                // gives succeeded {a} and failed {b, a}.
                var result = new IncrementalOperationResult<string, IContactPreference?>(
                    succeededContacts.ToDictionary((contact) => contact.Id),
                    failedContacts.GroupBy((contact) => contact.Id).ToDictionary((contacts) => contacts.Key, (contacts) => (Exception?)null),
                    Enumerable.Empty<Exception?>());

                // Whether a save is scheduled depends on the result's Values; the result is
                // returned either way, so callers still see which contacts failed.
                if (!result.Values.Any())
                {
                    Logger.Verbose("Abandoning saving mobile preferences package for addition of '{0}' contacts as no updates were applied. There are '{1}' groups and '{2}' contacts in the mobile preferences.",
                        cs.Count(),
                        this.mobileGroupPreferencesById.Count,
                        this.mobileContactPreferencesById.Count);
                    return Task.FromResult(result);
                }

                Logger.Verbose("Applying addition of '{0}' sanitized contacts from '{1}' requested additions to mobile contact preferences and saving preferences package. There will now be '{2}' groups and '{3}' contacts in the mobile preferences.",
                    changedMobileContactPreferencesById.Count,
                    cs.Count(),
                    this.mobileGroupPreferencesById.Count,
                    this.mobileContactPreferencesById.Count + changedMobileContactPreferencesById.Count);
                // Staged contacts are applied before the snapshot so the scheduled package
                // includes them.
                foreach (var kvp in changedMobileContactPreferencesById)
                {
                    this.mobileContactPreferencesById[kvp.Key] = kvp.Value;
                }
                this.SaveCurrentPreferences();

                return Task.FromResult(result);
            },
            contacts,
            "add contacts");
    }

    /// <inheritdoc />
    public override Task<IDockStructure?> LoadDockAsync(bool forceLatest)
    {
        // Only disposal is checked; the dock is returned without initialization or the operation
        // buffer, built from CreateEnumerable calls given no elements.
        this.AssertNotDisposed("load dock");

        return Task.FromResult<IDockStructure?>(
            new DockStructure(
                EnumerableUtilities.CreateEnumerable<IDockStructureFolderNode>(),
                EnumerableUtilities.CreateEnumerable<IDockStructureGroup>(),
                EnumerableUtilities.CreateEnumerable<IDockStructureFilter>(),
                EnumerableUtilities.CreateEnumerable<IDockStructureContact>()));
    }

    /// <inheritdoc/>
    public override async Task<IncrementalOperationResult<string, IContactPreference?>> RemoveContactsAsync(
        IEnumerable<string> contactIds,
        IProgress<QueryProgressNotification<string, IContactPreference?>>? progressHandler)
    {
        AssertionHelper.NotNull(contactIds, nameof(contactIds));

        if (!this.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging))
        {
            throw new NotSupportedException("Cannot remove contacts as instant messaging is not enabled.");
        }

        // Initialize mobile preferences if they are not loaded
        await this.EnsureInitializedAsync();

        Logger.Verbose("Continuing removing contacts after initialization of mobile preferences by enqueuing synchronized operation.");

        // Enqueue synchronized remove operation
        return await this.EnqueueSychronizedOperationAsync(
            (cs) =>
            {
                // cs is the contact ID argument, handed in as the operation state.
                Logger.Verbose("Beginning execution of synchronized operation to remove '{0}' contacts from '{1}' mobile contact preferences.", cs.Count(), this.mobileContactPreferencesById.Count);

                List<IContactPreference> succeededContacts = [];
                List<IContactPreference> failedContacts = [];
                // Unlike adding, removals change the stored dictionary inside the loop; a missing
                // ID does not throw but is reported as failed. Removing "x" twice in one request
                // removes it the first time and reports the second as failed, so "x" appears in
                // both maps.
                foreach (var contactId in cs)
                {
                    if (!this.mobileContactPreferencesById.ContainsKey(contactId))
                    {
                        Logger.Verbose("Skipping removing contact '{0}' from mobile contact preferences as the contact is not added.", contactId);
                        // A failed entry carries only the ID, with no metadata.
                        failedContacts.Add(new ContactPreference(contactId, Enumerable.Empty<IContactMetadata>()));
                        continue;
                    }

                    Logger.Verbose("Removing contact '{0}' from mobile contact preferences.", contactId);
                    // The entry is read before Remove so the returned preference keeps the stored
                    // display name.
                    var mobileContactPreference = this.mobileContactPreferencesById[contactId];
                    succeededContacts.Add(new ContactPreference(contactId, (mobileContactPreference.Name is null) ? Enumerable.Empty<IContactMetadata>() : new DisplayNameMetadata(this.mobileContactPreferencesById[contactId]?.Name).ToEnumerable<IContactMetadata>()));
                    this.mobileContactPreferencesById.Remove(contactId);
                }

                var result = new IncrementalOperationResult<string, IContactPreference?>(
                    succeededContacts.ToDictionary((contact) => contact.Id),
                    failedContacts.GroupBy((contact) => contact.Id).ToDictionary((contacts) => contacts.Key, (contacts) => (Exception?)null),
                    Enumerable.Empty<Exception?>());

                // As with adding, the result's Values decides whether a save is scheduled.
                if (!result.Values.Any())
                {
                    Logger.Verbose("Abandoning saving mobile preferences package for removal of '{0}' contacts as no updates were applied. There are '{1}' groups and '{2}' contacts in the mobile preferences.",
                        cs.Count(),
                        this.mobileGroupPreferencesById.Count,
                        this.mobileContactPreferencesById.Count);
                    return Task.FromResult(result);
                }

                Logger.Verbose("Saving mobile preferences package for removal of '{0}' contacts as '{1}' contacts were applied. There are now '{2}' groups and '{3}' contacts in the mobile preferences.",
                    cs.Count(), result.Values.Count(), this.mobileGroupPreferencesById.Count, this.mobileContactPreferencesById.Count);
                this.SaveCurrentPreferences();

                return Task.FromResult(result);
            },
            contactIds,
            "remove contacts");
    }

    /// <inheritdoc/>
    public override async Task RemoveGroupsAsync(IEnumerable<string> groupIds)
    {
        AssertionHelper.NotNull(groupIds, nameof(groupIds));

        if (!this.SupportedModalities.HasFlag(SupportedModalities.GroupChat))
        {
            throw new NotSupportedException("Cannot remove groups as group messaging is not enabled.");
        }

        // Initialize mobile preferences if they are not loaded
        await this.EnsureInitializedAsync();

        Logger.Verbose("Continuing removing groups after initialization of mobile preferences by enqueuing synchronized operation.");

        // Enqueue synchronized remove operation
        await this.EnqueueSychronizedOperationAsync(
            (gs) =>
            {
                Logger.Verbose("Beginning execution of synchronized operation to remove '{0}' groups from '{1}' mobile group preferences.", gs.Count(), this.mobileGroupPreferencesById.Count);

                // Counts removed groups only; unknown IDs are skipped. For example, removing "g1"
                // and "g2" when only "g1" is stored gives 1 and schedules a save.
                var changes = 0;
                foreach (var groupId in gs)
                {
                    if (!this.mobileGroupPreferencesById.ContainsKey(groupId))
                    {
                        Logger.Verbose("Skipping removing group '{0}' from mobile group preferences as the group is not added.", groupId);
                        continue;
                    }

                    Logger.Verbose("Removing group '{0}' from mobile group preferences.", groupId);
                    this.mobileGroupPreferencesById.Remove(groupId);
                    ++changes;
                }

                if (changes == 0)
                {
                    Logger.Verbose("Abandoning saving mobile preferences package for removal of '{0}' groups as no updates were applied. There are '{1}' groups and '{2}' contacts in the mobile preferences.",
                        gs.Count(), this.mobileGroupPreferencesById.Count, this.mobileContactPreferencesById.Count);
                    return Task.FromResult<object?>(null);
                }

                Logger.Verbose("Saving mobile preferences package for removal of '{0}' groups as '{1}' updates were applied. There are now '{2}' groups and '{3}' contacts in the mobile preferences.",
                    gs.Count(), changes, this.mobileGroupPreferencesById.Count, this.mobileContactPreferencesById.Count);
                this.SaveCurrentPreferences();

                return Task.FromResult<object?>(null);
            },
            groupIds,
            "remove groups");
    }

    /// <inheritdoc/>
    public override async Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates)
    {
        AssertionHelper.NotNull(updates, nameof(updates));

        // Initialization happens before chat types are examined, so even a call holding only
        // contact updates loads the package.
        await this.EnsureInitializedAsync();

        // Since this may be multiple chat types we must handle each differently
        var updatesByChatType = updates.GroupBy((update) => this.GetChatType(update.Id)).ToDictionary((grouping) => grouping.Key);

        // First handle contacts which are simple as they delegate to the base implementation
        if (updatesByChatType.TryGetValue(ChatType.Private, out var contactMarkAsReadUpdates))
        {
            // Contact updates go straight to the wrapped connector outside the operation buffer
            // and are not kept in the mobile preferences.
            await this.Connector.MarkAsReadAsync(contactMarkAsReadUpdates);
        }

        // This check comes after contacts are forwarded. Without group messaging the call throws
        // only when it holds group updates, and any contact updates in it have already been
        // applied.
        if (updatesByChatType.ContainsKey(ChatType.Group) && !this.SupportedModalities.HasFlag(SupportedModalities.GroupChat))
        {
            throw new NotSupportedException("Cannot mark groups as read as group messaging is not enabled.");
        }

        // Second handle groups which are harder as the state which needs to be shared across mobiles must be synchronized
        if (updatesByChatType.TryGetValue(ChatType.Group, out var groupMarkAsReadUpdates))
        {
            // Enqueue synchronized mark as read operation
            Logger.Verbose("Continuing marking groups as read after initialization of mobile preferences by enqueuing synchronized operation.");
            // All group updates of this call run as one queued operation.
            await this.EnqueueSychronizedOperationAsync<object?, IEnumerable<IMarkAsReadUpdate>>(
                async (us) =>
                {
                    Logger.Verbose("Beginning execution of synchronized operation to mark '{0}' groups as read in '{1}' mobile group preferences.", us.Count(), this.mobileGroupPreferencesById.Count);

                    // Two maps are built: the requested message IDs for the hook, and replacement
                    // preferences holding serialized IDs for saving.
                    Dictionary<string, IMessageId?> lastReadMessageIdsById = new();
                     IDictionary<string, MobileGroupPreference> changedMobileGroupPreferencesById = new Dictionary<string, MobileGroupPreference>();
                     foreach (var update in us)
                     {
                         var groupId = update.Id;
                         // An unknown group fails the whole group batch before anything is
                         // applied; contact updates already forwarded are not undone.
                         if (!this.mobileGroupPreferencesById.ContainsKey(groupId))
                         {
                             throw new InvalidOperationException("Cannot mark group with ID " + groupId + " as read as the group is not added.");
                         }

                         var mobileGroupPreference = this.mobileGroupPreferencesById[update.Id];

                         var lastReadMessageId = update.LastReadId;
                         lastReadMessageIdsById[groupId] = lastReadMessageId;
                         // When the wrapped connector reports the ID as not serializable, the
                         // stored last read ID becomes null while the hook still gets the original
                         // ID. A serializer failure surfaces from the helper as ArgumentException,
                         // also before anything is applied.
                         var serializedLastReadMessageId = this.Connector.IsMessageIdSerializable(lastReadMessageId) ? this.SerializeLastReadMessageId(update.LastReadId) : null;
                         // The stored name is kept; if a group ID repeats in the batch, its last
                         // update wins in both maps.
                         changedMobileGroupPreferencesById[groupId] = new(groupId, mobileGroupPreference.Name, serializedLastReadMessageId);
                     }

                     Logger.Verbose("Applying '{0}' sanitized mark as read changes to mobile group preferences and saving preferences package. There are now '{1}' groups and '{2}' contacts in the mobile preferences.",
                         changedMobileGroupPreferencesById.Count(), this.mobileGroupPreferencesById.Count, this.mobileContactPreferencesById.Count);
                     foreach (var kvp in changedMobileGroupPreferencesById)
                     {
                         this.mobileGroupPreferencesById[kvp.Key] = kvp.Value;
                     }
                     // The save is scheduled before the hook runs, so if the hook throws the new
                     // read positions are already stored and scheduled.
                     this.SaveCurrentPreferences();

                    // The hook is awaited inside the queued operation, so the operation is not
                    // complete until the hook finishes.
                    await this.DoMarkAsReadAsync(lastReadMessageIdsById);

                    return null;
                },
                groupMarkAsReadUpdates,
                "mark groups as read");
        }
    }

    /// <inheritdoc/>
    public override async Task LogOffAsync()
    {
        // Flush preferences saver to ensure any last minute preferences updates are saved
        await this.preferencesPackageSaver.FlushAsync();

        // Log off.
        await this.Connector.LogOffAsync();
    }

    /// <summary>
    /// Performs any further handling of the last read message IDs once groups have been marked as read.
    /// </summary>
    protected virtual async Task DoMarkAsReadAsync(IReadOnlyDictionary<string, IMessageId?> lastReadMessageIdsByChatId)
    {
        // The base version only checks its argument; overrides receive each group ID mapped to its
        // requested last read message ID, null included.
        AssertionHelper.NotNull(lastReadMessageIdsByChatId, nameof(lastReadMessageIdsByChatId));

        await Task.CompletedTask;
    }

    /// <inheritdoc cref="AbstractDecoratorConnector" />
    protected override void DoDispose(bool disposing)
    {
        // Base disposal runs first; the buffer is cancelled only on the disposing path, never from
        // a finalizer.
        base.DoDispose(disposing);

        if (!disposing)
        {
            return;
        }

        // Cancel all remaining operations in the asynchronous buffer
        this.asyncOperationBuffer.CancelAll(true);
    }

    /// <summary>
    /// Deserializes the given serialized message ID.
    /// </summary>
    /// <param name="serializedMessageId">
    /// The message ID to deserialize.
    /// </param>
    /// <returns>
    /// The deserialized message ID or <c>null</c> if message ID could not be deserialized.
    /// </returns>
    protected IMessageId? DeserializeLastReadMessageId(string serializedMessageId)
    {
        // Available to subclasses for turning stored last read IDs back into message IDs.
        AssertionHelper.NotNull(serializedMessageId, nameof(serializedMessageId));

        try
        {
            // Three expected failure types are logged and end in the null return below; any other
            // exception propagates to the caller.
            return this.Connector.DeserializeMessageId(serializedMessageId);
        }
        catch (ArgumentException ex)
        {
            Logger.Error("Failed to deserialize the given last read message ID '{0}'. See the exception for details.", ex, serializedMessageId);
        }
        catch (InvalidOperationException ex)
        {
            Logger.Error("Failed to deserialize the given last read message ID '{0}' in the current state. See the exception for details.", ex, serializedMessageId);
        }
        catch (Common.Data.SerializationException ex)
        {
            Logger.Error("Failed to deserialize the given last read message ID '{0}'. See the exception for details.", ex, serializedMessageId);
        }

        return null;
    }

    /// <summary>
    /// Serializes the given message ID.
    /// </summary>
    /// <param name="messageId">
    /// The message ID to serialize.
    /// </param>
    /// <returns>
    /// The serialized message ID.
    /// </returns>
    private string SerializeLastReadMessageId(IMessageId messageId)
    {
        // Reached only for IDs the wrapped connector reported as serializable when marking groups
        // as read.
        AssertionHelper.NotNull(messageId, nameof(messageId));

        try
        {
            // A serialization failure is rethrown as ArgumentException with the original as inner
            // exception; any other exception from the connector propagates unchanged.
            return this.Connector.SerializeMessageId(messageId);
        }
        catch (Common.Data.SerializationException ex)
        {
            throw new ArgumentException($"The given message ID '{messageId}' is not recognized. See the inner exception for details.", ex);
        }
    }

    /// <summary>
    /// Performs lazy initialization.
    /// </summary>
    /// <returns>
    /// The task which is done once lazy initialization is done.
    /// </returns>
    private async Task DoInitializeAsync()
    {
        Logger.Verbose("Performing lazy initialization of mobile preferences by loading preferences from the package loader.");
        // Runs once through the lazy task; this is the only loader call in the class.
        var package = await this.preferencesPackageLoader.LoadPackageAsync();
        // A null package gives two empty dictionaries with the same comparer used when a package
        // is loaded.
        if (package is null)
        {
            Logger.Verbose("Initializing mobile preferences with empty contacts and groups as no preferences package was loaded.");
            this.mobileContactPreferencesById = new Dictionary<string, MobileContactPreference>(StringComparer.OrdinalIgnoreCase);
            this.mobileGroupPreferencesById = new Dictionary<string, MobileGroupPreference>(StringComparer.OrdinalIgnoreCase);
            return;
        }

        Logger.Verbose("Initializing mobile preferences with '{0}' contacts and '{1}' groups obtained from the loaded preferences package.", package.ContactsPreferences.Count(), package.GroupsPreferences.Count());
        // ToDictionary throws ArgumentException if the package holds two IDs that are equal apart
        // from case, which faults the cached initialization task for every later call.
        this.mobileContactPreferencesById = package.ContactsPreferences.ToDictionary((cp) => cp.Id, StringComparer.OrdinalIgnoreCase);
        this.mobileGroupPreferencesById = package.GroupsPreferences.ToDictionary((gp) => gp.Id, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Ensures that mobile preferences are initialized. Should be called from all public methods.
    /// </summary>
    /// <returns>
    /// The task which is done once the mobile preferences have been initialized.
    /// </returns>
    private async Task EnsureInitializedAsync()
    {
        // Concurrent first calls all await this one cached task, so the package is loaded once.
        await this.initializationTask.Value;
    }

    /// <summary>
    /// Saves the current group preferences and contact preferences.
    /// </summary>
    private void SaveCurrentPreferences()
    {
        // ToList copies the current values, so later changes to the dictionaries do not reach the
        // scheduled package.
        MobilePreferencesPackage package = new(
            this.mobileContactPreferencesById.Values.ToList(),
            this.mobileGroupPreferencesById.Values.ToList());
        // This only schedules the write; the timing is left to the saver, and LogOffAsync awaits
        // FlushAsync before logging off.
        this.preferencesPackageSaver.SchedulePreferencesSave(package);
    }

    /// <summary>
    /// Enqueues a synchronized operation defined by the given function evaluated with the given state.
    /// </summary>
    /// <param name="asyncOperation">
    /// The function which initializes the task to asynchronously perform the operation.
    /// </param>
    /// <param name="state">
    /// The state to provide to the function.
    /// </param>
    /// <param name="operationDescription">
    /// The description of the operation for logging. This is appended after the text "Failed to ".
    /// </param>
    /// <typeparam name="TResult">
    /// Type of object returned from the operation.
    /// </typeparam>
    /// <typeparam name="TState">
    /// Type of state passed to the asynchronous operation factory.
    /// </typeparam>
    /// <returns>
    /// The task which is done once the operation has been performed.
    /// </returns>
    /// <exception cref="InvalidOperationException">
    /// The operation was cancelled.
    /// </exception>
    private async Task<TResult> EnqueueSychronizedOperationAsync<TResult, TState>(Func<TState, Task<TResult>> asyncOperation, TState state, string operationDescription)
    {
        AssertionHelper.NotNull(asyncOperation, nameof(asyncOperation));
        AssertionHelper.NotNull(operationDescription, nameof(operationDescription));

        // Enqueue the synchronized operation
        try
        {
            // The function and its state are wrapped into one operation for the buffer; the state
            // is passed as an argument rather than captured by the function.
            return await this.asyncOperationBuffer.EnqueueAsync(AsyncOperationFactory.FromFunction(asyncOperation, state));
        }
        catch (OperationCanceledException ex)
        {
            // An OperationCanceledException from the buffer reaches callers as
            // InvalidOperationException, its message made of "Failed to " plus the given
            // description.
            throw new InvalidOperationException("Failed to " + operationDescription + " as the operation was cancelled. See the inner exception for details.", ex);
        }
    }
}
