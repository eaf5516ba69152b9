/*
 * Keeps a user's folder layout in step with the dock-structure preferences saved through a
 * connector, and tracks ICE server settings pushed by that connector. FoldersModel turns each
 * folder change into a dock structure with FolderStructureUtilities and hands it to a preferences
 * saver. The abstract buffered saver stores only the newest value and writes it later, either when
 * its timer task fires or when FlushAsync is called. Each write goes through a shared async
 * operation buffer, and disposal cancels whatever that buffer still holds. The ICE provider
 * rebuilds its server list whenever the connector raises its change event and then raises
 * ConfigurationUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Contacts;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.SessionConfiguration;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Saves preferences lazily, so that many quick SchedulePreferencesSave calls usually end in
    /// one write of the latest value. Subclasses supply the actual write in DoSavePreferences and a
    /// description for logging.
    /// </summary>
    internal abstract class AbstractBufferedPreferencesSaver<TPreferences> : IPreferencesSaver<TPreferences>
        where TPreferences : class
    {
        private readonly DisposalFlag disposalFlag;
        private readonly IScheduledTaskTimer scheduledTaskTimer;
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

        /// <summary>
        /// Holds the latest unsaved value, or null once it has been saved. Each new schedule call
        /// overwrites it, so values that are replaced before a save runs are never written.
        /// </summary>
        private TPreferences pendingPreferencesToSave;

        protected AbstractBufferedPreferencesSaver(IScheduledTaskTimer scheduledTaskTimer, ISimpleAsyncOperationBuffer asyncOperationBuffer, string preferencesDescription)
        {
            AssertionHelper.NotNull(scheduledTaskTimer, nameof(scheduledTaskTimer));
            AssertionHelper.NotNull(asyncOperationBuffer, nameof(asyncOperationBuffer));
            AssertionHelper.NotNull(preferencesDescription, nameof(preferencesDescription));

            this.scheduledTaskTimer = scheduledTaskTimer;
            this.asyncOperationBuffer = asyncOperationBuffer;
            PreferencesDescription = preferencesDescription;
            disposalFlag = new DisposalFlag(PreferencesDescription + " preferences package saver");

            // The timer is bound to this one task here, which is why SchedulePreferencesSave only
            // has to call Schedule with no arguments.
            var saveTask = new SchedulableActionTask("Save " + PreferencesDescription + " preferences package", DoScheduledPreferencesSave);
            this.scheduledTaskTimer.SetTask(saveTask);
        }

        protected abstract string SaveOperationDescription { get; }

        protected string PreferencesDescription { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void SchedulePreferencesSave(TPreferences preferences)
        {
            AssertionHelper.NotNull(preferences, nameof(preferences));
            disposalFlag.AssertNotDisposed("Cannot schedule saving of " + PreferencesDescription + " preferences package as this instance has been disposed.");

            // The value is stored before the timer is asked to schedule, so the scheduled save
            // finds this value.
            pendingPreferencesToSave = preferences;
            scheduledTaskTimer.Schedule();
        }

        public async Task FlushAsync()
        {
            disposalFlag.AssertNotDisposed("Cannot flush saving of " + PreferencesDescription + " preferences package as this instance has been disposed.");
            // Goes through the same buffer as timer-driven saves, so a flush writes whatever is
            // pending at the time it runs. If nothing is pending, it completes without writing.
            await SavePreferencesAsync();
        }

        protected abstract Task DoSavePreferences(TPreferences preferences);

        protected virtual void Dispose(bool disposing)
        {
            // TrySet fails on every call after the first, so repeated Dispose calls only cancel
            // the buffer once.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            // Cancels the save operations still held in the buffer. Awaiting callers are released
            // through the OperationCanceledException that SavePreferencesAsync catches.
            asyncOperationBuffer.CancelAll(true);
        }

        /// <summary>
        /// Callback given to the timer task, which takes an action, so it is async void and its
        /// completion is not observed by the timer.
        /// </summary>
        private async void DoScheduledPreferencesSave()
        {
            Logger.Verbose("Performing scheduled save of {0} package.", PreferencesDescription);
            await SavePreferencesAsync();
        }

        private async Task SavePreferencesAsync()
        {
            // Wraps the save as an operation the buffer can queue. The value to save is read only
            // when the operation runs, not when it is enqueued.
            var saveOperation = new WrappedActionAsyncOperation<object>(
                () => TaskHelper.ExecuteAsNonVoidOperationAsync(DoSavePreferencesAsync));

            try
            {
                // A cancelled operation is logged and swallowed, so FlushAsync and the timer
                // callback both finish normally after disposal cancels the queue.
                await asyncOperationBuffer.EnqueueAsync<object>(saveOperation);
            }
            catch (OperationCanceledException)
            {
                Logger.Verbose(
                    "Handling failure to save {0} preferences package by taking no action as the operation has been cancelled.",
                    PreferencesDescription);
            }
        }

        private async Task DoSavePreferencesAsync()
        {
            // Taken into a local so that the save and the later comparison both refer to the same
            // value, even if a new value is scheduled during the await.
            var preferencesToSave = pendingPreferencesToSave;
            // Null means an earlier queued save has already written and cleared the value, for
            // example a timer save followed by a flush.
            if (preferencesToSave == null)
            {
                Logger.Verbose(
                    "Skipping performing queued saving of pending {0} preferences as there are no preferences to save.",
                    PreferencesDescription);
                return;
            }

            Logger.Verbose(
                "Performing queued save of pending {0} preferences '{1}' by {2}.",
                PreferencesDescription,
                preferencesToSave,
                SaveOperationDescription);
            await DoSavePreferences(preferencesToSave);

            // A new value scheduled while the write was in progress must stay pending for the next
            // save. For example, if A is being saved and B arrives, the field keeps B rather than
            // being cleared.
            if (!ReferenceEquals(preferencesToSave, pendingPreferencesToSave))
            {
                Logger.Verbose(
                    "Handling completion of operation to save {0} preferences '{1}' by not resetting pending preferences as the pending preferences is now '{2}'.",
                    PreferencesDescription,
                    preferencesToSave,
                    pendingPreferencesToSave);
                return;
            }

            Logger.Verbose(
                "Handling completion of operation to save {0} preferences '{1}' by resetting preferences.",
                PreferencesDescription,
                preferencesToSave);
            // Cleared after the write returns, including when a subclass logs and swallows a
            // failed write, as FoldersPreferencesSaver does.
            pendingPreferencesToSave = default(TPreferences);
        }
    }

    /// <summary>
    /// Exposes the ICE servers most recently announced by the connector. The list starts empty
    /// until the first change event arrives.
    /// </summary>
    internal sealed class DynamicIceServerConfigurationProvider : IIceServerConfigurationProvider
    {
        private readonly IConnector connector;
        private readonly DisposalFlag disposalFlag = new DisposalFlag("DynamicIceServerConfigurationProvider");

        /// <summary>
        /// Replaced as a whole by each change event and never edited in place, so callers of
        /// GetIceServerConfigurations keep the list they received.
        /// </summary>
        private IEnumerable<IceServerConfiguration> iceServerConfigurations;

        public DynamicIceServerConfigurationProvider(IConnector connector)
        {
            AssertionHelper.NotNull(connector, nameof(connector));

            this.connector = connector;
            // Subscribes in the constructor. Dispose removes the handler, so the connector no
            // longer calls into a disposed provider.
            this.connector.IceServersConfigurationChanged += OnIceServersConfigurationChanged;
            this.iceServerConfigurations = new List<IceServerConfiguration>();
        }

        public event EventHandler<EventArgs> ConfigurationUpdated;

        public IEnumerable<IceServerConfiguration> GetIceServerConfigurations()
        {
            return iceServerConfigurations;
        }

        public void Dispose()
        {
            if (!disposalFlag.TrySet())
            {
                return;
            }

            connector.IceServersConfigurationChanged -= OnIceServersConfigurationChanged;
        }

        private void OnIceServersConfigurationChanged(object sender, IceServersConfigurationChangedEventArgs iceServersConfigurationUpdatedEventArgs)
        {
            var iceServersToken = iceServersConfigurationUpdatedEventArgs.IceServersToken;
            var userName = iceServersToken.UserName;
            var password = iceServersToken.Password;

            Logger.Verbose("Beginning handling notification of ICE servers configuration change with token '{0}'.", iceServersToken);
            try
            {
                // Each server detail becomes one address of the form
                // protocol:host:port?transport=value, for example a detail with port 3478 and
                // transport udp gives host:3478?transport=udp. Every entry shares the token's
                // single user name and password.
                var iceServerConfigurations =
                    iceServersToken.IceServersDetails
                        .Select(details => $"{details.Protocol}:{details.HostName}:{details.Port}?transport={details.Transport}")
                        .Select(serverAddress => new IceServerConfiguration(serverAddress, userName, password, false))
                        .ToList();

                // The new list is fully built with ToList before it is assigned, so an
                // ArgumentException while building it leaves the previous list in place and raises
                // no event.
                var oldIceServerConfigurations = this.iceServerConfigurations;
                this.iceServerConfigurations = iceServerConfigurations;

                Logger.Info("ICE servers configuration has changed from '{0}' to '{1}'.", oldIceServerConfigurations.Any()
                    ? string.Join(", ", oldIceServerConfigurations)
                    : "<none>", this.iceServerConfigurations.Any()
                    ? string.Join(", ", this.iceServerConfigurations)
                    : "<none>");
                EventUtilities.SafeRaise(this, ref ConfigurationUpdated, EventArgs.Empty);
            }
            catch (ArgumentException argumentException)
            {
                Logger.Error(
                    "Failed to handle ICE servers configuration update. See the exception for details.",
                    argumentException);
            }
        }
    }

    /// <summary>
    /// Holds the current folders and turns each change made through SetFolders into a dock
    /// structure that is saved through the preferences saver it owns.
    /// </summary>
    internal sealed class FoldersModel : IFoldersModel
    {
        private readonly IFolderStructureUtilities folderStructureUtilities;
        private readonly IPreferencesSaver<IDockStructure> preferencesSaver;
        private readonly IChatTypeResolver chatTypeResolver;
        private readonly IGroupModelCollection groupModelCollection;
        private readonly IContactsModel contactsModel;
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Folders Model");

        public FoldersModel(
            IFolderStructureUtilities folderStructureUtilities,
            IPreferencesSaver<IDockStructure> preferencesSaver,
            IChatTypeResolver chatTypeResolver,
            IGroupModelCollection groupModelCollection,
            IContactsModel contactsModel)
        {
            AssertionHelper.NotNull(folderStructureUtilities, nameof(folderStructureUtilities));
            AssertionHelper.NotNull(preferencesSaver, nameof(preferencesSaver));
            AssertionHelper.NotNull(chatTypeResolver, nameof(chatTypeResolver));
            AssertionHelper.NotNull(groupModelCollection, nameof(groupModelCollection));
            AssertionHelper.NotNull(contactsModel, nameof(contactsModel));

            this.folderStructureUtilities = folderStructureUtilities;
            this.preferencesSaver = preferencesSaver;
            this.chatTypeResolver = chatTypeResolver;
            this.groupModelCollection = groupModelCollection;
            this.contactsModel = contactsModel;
        }

        public event EventHandler<EventArgs> FoldersChanged;

        /// <summary>
        /// Null until InitializeDockStructure or SetFolders is first called, which is why
        /// UpdateFolders checks the old value for null before logging it.
        /// </summary>
        public IEnumerable<Folder> Folders { get; private set; }

        public void Dispose()
        {
            if (!disposalFlag.TrySet())
            {
                return;
            }

            // The model owns the saver, so disposing the model cancels any saves that are still
            // queued.
            preferencesSaver.Dispose();
        }

        public void InitializeDockStructure(IDockStructure dockStructure)
        {
            AssertionHelper.NotNull(dockStructure, nameof(dockStructure));
            disposalFlag.AssertNotDisposed("Cannot set dock structure as this instance has been disposed.");

            // Loading the initial structure raises FoldersChanged but schedules no save, because
            // the data has just come from saved preferences.
            Folders = folderStructureUtilities.GetFoldersFromDockStructure(dockStructure);
            Logger.Info(
                "The folder structure has been initialized as '{0}', generated from dock structure '{1}'.",
                string.Join(", ", Folders),
                dockStructure);
            EventUtilities.SafeRaise(this, ref FoldersChanged, EventArgs.Empty);
        }

        public async Task SavePendingUpdatesAsync()
        {
            disposalFlag.AssertNotDisposed("Cannot save folder preferences as this instance has been disposed.");
            // Writes any pending dock structure now instead of waiting for the timer.
            await preferencesSaver.FlushAsync();
        }

        public void SetFolders(IEnumerable<Folder> folders)
        {
            AssertionHelper.NotNull(folders, nameof(folders));
            disposalFlag.AssertNotDisposed("Cannot set folders as this instance has been disposed.");

            UpdateFolders(folders);
        }

        private void UpdateFolders(IEnumerable<Folder> folders)
        {
            AssertionHelper.NotNull(folders, nameof(folders));

            var oldFolders = Folders;
            // Copied with ToList, so later changes to the caller's sequence do not change Folders
            // or the saved structure.
            Folders = folders.ToList();

            var dockStructure = folderStructureUtilities.GetDockStructureFromFolders(Folders, chatTypeResolver, groupModelCollection, contactsModel);
            Logger.Info(
                "The folder structure has changed from '{0}' to '{1}'. The dock structure will be saved as '{2}'.",
                oldFolders != null ? string.Join(", ", oldFolders) : "<none>",
                string.Join(", ", Folders),
                dockStructure);
            EventUtilities.SafeRaise(this, ref FoldersChanged, EventArgs.Empty);
            // Listeners are told first, then the save is scheduled. Rapid calls replace one
            // another in the saver, and only the last structure is written.
            preferencesSaver.SchedulePreferencesSave(dockStructure);
        }
    }

    internal sealed class FoldersPreferencesSaver : AbstractBufferedPreferencesSaver<IDockStructure>
    {
        private readonly IConnector connector;

        public FoldersPreferencesSaver(IScheduledTaskTimer scheduledTaskTimer, IConnector connector, ISimpleAsyncOperationBuffer asyncOperationBuffer, string preferencesPackageDescription)
            : base(scheduledTaskTimer, asyncOperationBuffer, preferencesPackageDescription)
        {
            AssertionHelper.NotNull(connector, nameof(connector));

            this.connector = connector;
        }

        protected override string SaveOperationDescription => $"saving dock structure on connector {connector}";

        /// <summary>
        /// The listed failures are logged and not rethrown, so the base saver treats the write as
        /// finished and clears the pending value.
        /// </summary>
        protected override async Task DoSavePreferences(IDockStructure preferences)
        {
            try
            {
                await connector.SaveDockAsync(preferences);
                Logger.Info("Dock structure preferences have been saved as '{0}'.", preferences);
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                Logger.Error("Failed to save dock structure. See the exception for details.", objectDisposedException);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                Logger.Error("Failed to save dock structure. See the exception for details.", invalidOperationException);
            }
            catch (NotSupportedException notSupportedException)
            {
                Logger.Error("Failed to save dock structure. See the exception for details.", notSupportedException);
            }
            catch (PreferencesSaveException preferencesSaveException)
            {
                Logger.Error("Failed to save dock structure. See the exception for details.", preferencesSaveException);
            }
            catch (TimeoutException timeoutException)
            {
                Logger.Error("Failed to save dock structure. See the exception for details.", timeoutException);
            }
        }
    }

    internal sealed class FolderStructureUtilities : IFolderStructureUtilities
    {
        /// <summary>
        /// Builds a dock structure from folders. Folder IDs and node IDs are compared without
        /// regard to case, and in both cases the first occurrence wins. For example, with folders
        /// A{x,y} and B{y,z}, y is placed only in A.
        /// </summary>
        public IDockStructure GetDockStructureFromFolders(IEnumerable<Folder> folders, IChatTypeResolver chatTypeResolver, IGroupModelCollection groups, IContactsModel contacts)
        {
            AssertionHelper.NotNull(folders, nameof(folders));
            AssertionHelper.NotNull(chatTypeResolver, nameof(chatTypeResolver));
            AssertionHelper.NotNull(groups, nameof(groups));
            AssertionHelper.NotNull(contacts, nameof(contacts));

            var seenNodeIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var seenFolderIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var folderNodes = new List<IDockStructureFolderNode>();
            var groupLeaves = new List<IDockStructureGroup>();
            var contactLeaves = new List<IDockStructureContact>();

            foreach (var folder in folders)
            {
                // A repeated folder ID is skipped entirely, including its node IDs, and it adds no
                // second folder node.
                if (seenFolderIds.Contains(folder.Id))
                {
                    continue;
                }

                seenFolderIds.Add(folder.Id);

                foreach (var nodeId in folder.NodeIds)
                {
                    if (seenNodeIds.Contains(nodeId))
                    {
                        continue;
                    }

                    try
                    {
                        // A node is marked as seen only after its chat type resolves. If
                        // GetChatType throws an ArgumentException, the ID stays unseen and may
                        // later be added below as an unfoldered group or contact.
                        var chatType = chatTypeResolver.GetChatType(nodeId);

                        seenNodeIds.Add(nodeId);

                        // A resolved chat type other than Private or Group is marked as seen but
                        // produces no leaf. It is therefore dropped and also kept out of the
                        // unfoldered lists.
                        switch (chatType)
                        {
                            case ChatType.Private:
                                contactLeaves.Add(
                                    new DockStructureContact(nodeId, folder.Id));
                                break;
                            case ChatType.Group:
                                groupLeaves.Add(
                                    new DockStructureGroup(nodeId, folder.Id));
                                break;
                        }

                    }
                    catch (ArgumentException)
                    {
                        Logger.Error(
                            "Unable to convert folder item with ID '{0}' in folder with name '{1}' and ID '{2}' as the chat type was not recognised.",
                            nodeId,
                            folder.FolderName,
                            folder.Id);
                    }
                }

                // The folder node is added even when all of its items were skipped. Its expanded
                // flag is the inverse of IsCollapsed.
                folderNodes.Add(new DockStructureFolderNode(folder.FolderName, folder.Id, folder.ParentFolderId, !folder.IsCollapsed));
            }

            // Groups and contacts that appear in no folder are kept as leaves with a null parent,
            // so they remain in the saved structure outside any folder.
            var unfolderedGroupLeaves =
                groups.ModelIds
                    .Where(id => !seenNodeIds.Contains(id))
                    .Select(id => new DockStructureGroup(id, null));

            var unfolderedContactLeaves =
                contacts.GetContacts()
                    .Where(id => !seenNodeIds.Contains(id))
                    .Select(id => new DockStructureContact(id, null));

            groupLeaves.AddRange(unfolderedGroupLeaves);
            contactLeaves.AddRange(unfolderedContactLeaves);

            // No filters are produced, so any filters in previously saved preferences are replaced
            // by an empty set.
            return new DockStructure(folderNodes, groupLeaves, Enumerable.Empty<IDockStructureFilter>(), contactLeaves);
        }

        /// <summary>
        /// Rebuilds folders from a saved dock structure. Leaves are grouped by parent folder ID
        /// first, then each distinct folder node becomes one Folder.
        /// </summary>
        public IEnumerable<Folder> GetFoldersFromDockStructure(IDockStructure dockStructure)
        {
            AssertionHelper.NotNull(dockStructure, nameof(dockStructure));

            var seenNodeIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var folderNodesByFolderId = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

            // Contacts are loaded before groups, so an ID present in both lists is placed in the
            // folder given by its contact entry.
            LoadDockStructureLeavesIntoFolderNodes(
                dockStructure.Contacts,
                seenNodeIds,
                folderNodesByFolderId);
            LoadDockStructureLeavesIntoFolderNodes(
                dockStructure.Groups,
                seenNodeIds,
                folderNodesByFolderId);

            // The set covers all folder IDs, so a parent is accepted even when its node comes
            // later in the list than the child.
            var folderIds = dockStructure.Folders.Select(dockStructureFolderNode => dockStructureFolderNode.Id)
                .Distinct(StringComparer.OrdinalIgnoreCase).ToHashSet(StringComparer.OrdinalIgnoreCase);
            var folders = new Dictionary<string, Folder>(StringComparer.OrdinalIgnoreCase);
            foreach (var dockStructureFolderNode in dockStructure.Folders)
            {
                // For a repeated folder ID, the first node decides its name, expanded state and
                // parent.
                if (folders.ContainsKey(dockStructureFolderNode.Id))
                {
                    continue;
                }

                // We filter out parent folder IDs that cannot be tracked down.
                string parentFolderId =
                    dockStructureFolderNode.ParentFolderId == null
                        ? null
                        : (folderIds.Contains(dockStructureFolderNode.ParentFolderId)
                            ? dockStructureFolderNode.ParentFolderId
                            : null);

                // A folder with no leaves gets an empty list. Leaves whose parent ID matches no
                // folder are grouped but never used.
                var nodeIds = folderNodesByFolderId.ContainsKey(dockStructureFolderNode.Id)
                        ? folderNodesByFolderId[dockStructureFolderNode.Id]
                        : Enumerable.Empty<string>();

                folders.Add(dockStructureFolderNode.Id, new Folder(dockStructureFolderNode.Id, dockStructureFolderNode.Name, !dockStructureFolderNode.Expanded, parentFolderId, nodeIds));
            }

            return folders.Values;
        }

        /// <summary>
        /// Groups leaves by their parent folder ID in the shared dictionary. The shared seen set
        /// means only the first leaf with a given ID is counted, across every call that uses the
        /// same set.
        /// </summary>
        private static void LoadDockStructureLeavesIntoFolderNodes(
            IEnumerable<IDockStructureLeaf> dockStructureLeaves,
            ISet<string> seenNodeIds,
            IDictionary<string, List<string>> folderNodesByFolderId)
        {
            AssertionHelper.NotNull(dockStructureLeaves, nameof(dockStructureLeaves));
            AssertionHelper.NotNull(seenNodeIds, nameof(seenNodeIds));
            AssertionHelper.NotNull(folderNodesByFolderId, nameof(folderNodesByFolderId));

            foreach (var dockStructureLeaf in dockStructureLeaves)
            {
                if (seenNodeIds.Contains(dockStructureLeaf.Id))
                {
                    continue;
                }

                seenNodeIds.Add(dockStructureLeaf.Id);

                // A leaf with no parent is still marked as seen, so a later leaf with the same ID
                // cannot place it into a folder.
                if (dockStructureLeaf.ParentFolderId == null)
                {
                    continue;
                }

                if (!folderNodesByFolderId.ContainsKey(dockStructureLeaf.ParentFolderId))
                {
                    folderNodesByFolderId[dockStructureLeaf.ParentFolderId] = new List<string>();
                }

                folderNodesByFolderId[dockStructureLeaf.ParentFolderId].Add(dockStructureLeaf.Id);
            }
        }
    }
}
