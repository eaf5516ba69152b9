/*
 * Keeps a user's group chat invitations in an itemised preferences label, which it reads and
 * writes through a repository strategy, and merges that label with invitations fetched from the
 * group chat server. Loading reads the label and turns each item that has a URI into an
 * invitation. It takes the highest stored invitation ID as the browse cursor, adds any server
 * invitation whose room is not yet in the label, saves the label and returns both sets with
 * duplicates removed by room. Marking as read and handling a live invitation each load the label,
 * change its items in place and save it back with SetAsync.
 */
namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Invitations;
    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.Common.Collections;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Preferences.Database;
    using CaldaVex.Core.Ucma.Preferences.Database.Items;
    using CaldaVex.Core.Ucma.Preferences.Database.Labels;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;

    /// <summary>
    /// Defines an <see cref="IInvitationPreferencesProvider"/> that loads invitations from a
    /// preferences label retrieved from an <see cref="IRepositoryStrategy{TLabel}"/>.
    /// </summary>
    internal sealed class PreferencesLabelInvitationPreferencesProvider : BaseInvitationPreferencesProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesLabelInvitationPreferencesProvider"/> class.
        /// </summary>
        /// <param name="repositoryStrategy">The repository strategy that defines the repository to load and save invitations to.</param>
        /// <param name="groupChatEndpointResolver">The resolver of the group chat endpoint used to browse for invitations.</param>
        public PreferencesLabelInvitationPreferencesProvider(
            IRepositoryStrategy<IItemisedPreferencesLabel<IInvitationPreferenceItem>> repositoryStrategy,
            IGroupChatEndpointResolver<IWrappedGroupChatEndpoint> groupChatEndpointResolver)
            : base(groupChatEndpointResolver)
        {
            AssertionHelper.NotNull(repositoryStrategy, nameof(repositoryStrategy));
            this.repositoryStrategy = repositoryStrategy;
        }

        /// <summary>
        /// Subscribing and unsubscribing store no handler, so this provider never raises the event.
        /// Marking as read takes effect in the label during the MarkInvitationsAsReadAsync call
        /// itself.
        /// </summary>
        public override event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead
        {
            add { /* Preferences label invitations are always immediately marked as read when the marker API is called */ }
            remove { /* Preferences label invitations are always immediately marked as read when the marker API is called */ }
        }

        /// <inheritdoc cref="IInvitationPreferencesProvider.LoadInvitationsAsync"/>
        public override async Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest)
        {
            this.DisposalFlag.AssertNotDisposed("Cannot load invitations as this instance has been disposed");
            // The endpoint check runs before any repository access because the browse call below
            // goes through GroupChatEndpointResolver.Dependency.
            this.AssertGroupChatEndpointEstablished("load invitations");

            // The label is fetched outside the try block, so exceptions from GetAsync are not
            // turned into the PreferencesLoadException variants below and propagate as thrown.
            var label = await this.repositoryStrategy.GetAsync(forceLatest).ConfigureAwait(false);

            // Items with a null or empty Uri are dropped before conversion, because GetInvitation
            // passes the Uri to ChatIdHelper.NormalizeAndValidate.
            var invitationsFromLabel =
                label.Items
                    .Where(item => !string.IsNullOrEmpty(item.Uri))
                    .Select(GetInvitation)
                    .ToList();

            // The cast holds because GetInvitation builds every label invitation with a
            // GroupInvitationId. For label IDs 4, 9 and 7 the cursor is 9. With no usable items
            // the cursor is 0.
            var maximumLastReadId =
                invitationsFromLabel.Any()
                    ? invitationsFromLabel.Max(invitation => ((GroupInvitationId)invitation.InvitationId).Id)
                    : 0;

            try
            {
                Logger.Verbose(
                    "Loading new invitations from server by browsing invitations with last invite ID '{0}' from a set of '{1}' existing invitations in the preferences label.",
                    maximumLastReadId,
                    invitationsFromLabel.Count);
                // Connection, command and real-time failures raised by this browse are mapped by
                // the catch blocks at the end of the method.
                var invitationBrowserResult =
                    await this.GroupChatEndpointResolver.Dependency.GroupChatServices
                        .BrowseChatRoomByInvitationsAsync(maximumLastReadId).ConfigureAwait(false);

                var newInvitationsFromServer =
                    invitationBrowserResult.Invitations
                        .Select(invite => GetInvitation(invite, isNew: true))
                        .ToList();

                if (newInvitationsFromServer.Any())
                {
                    Logger.Verbose(
                        "Handling '{0}' new unread invitations received by browsing for invitations with last read ID '{1}' by inspecting for entries to be added to the preferences label of current size '{2}'.",
                        newInvitationsFromServer.Count,
                        maximumLastReadId,
                        invitationsFromLabel.Count);
                    // A server invitation counts as missing only when no label invitation has the
                    // same room URI, compared ignoring case. A room already in the label is
                    // therefore not updated here, even when the server has a newer invitation for
                    // it.
                    var missingExistingInvitations =
                        invitationBrowserResult.Invitations
                            .Where(
                                invitation =>
                                    !invitationsFromLabel.Any(
                                        i => i.TargetId.Equals(invitation.ChatRoomSnapshot.ChatRoomUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase)
                                        ))
                            .ToList();

                    if (missingExistingInvitations.Any())
                    {
                        Logger.Verbose(
                            "Adding '{0}' new unread invitations to preferences label and saving back to repository: '{1}'.",
                            missingExistingInvitations.Count,
                            string.Join(", ", missingExistingInvitations.Select(i => i.ChatRoomSnapshot.ChatRoomUri)));
                        // The new items are appended to the loaded label object itself, so
                        // SetAsync below saves them together with the existing items.
                        foreach (var missingExistingInvitation in missingExistingInvitations)
                        {
                            // Each added item takes the server invitation's own ID as its
                            // LastInviteId. So a later mark-as-read clears it only with an ID at
                            // or above that invitation's ID.
                            label.Items.Add(
                                new InvitationPreferenceItem
                                {
                                    IsNew = true,
                                    LastInviteId = missingExistingInvitation.InvitationId,
                                    Name = missingExistingInvitation.ChatRoomSnapshot.Name,
                                    ReceivedDate = missingExistingInvitation.PublishTime,
                                    Uri =
                                        ChatIdHelper.NormalizeAndValidate(
                                            missingExistingInvitation.ChatRoomSnapshot.ChatRoomUri.AbsoluteUri,
                                            ChatType.Group)
                                });
                        }

                        try
                        {
                            // A failed save is only logged. The method still returns the merged
                            // list, so callers see the new invitations even when the label was not
                            // persisted.
                            await this.repositoryStrategy.SetAsync(label).ConfigureAwait(false);
                        }
                        catch (PreferencesSaveException saveException)
                        {
                            Logger.Error(
                                "Failed to save updated invitations preferences label back to repository with added missing invitations as part of loading invitations. See the exception for details.",
                                saveException);
                        }
                    }
                    else
                    {
                        Logger.Verbose(
                            "Skipping saving missing unread invitations into to preferences label as no missing invitations in a total of '{0}' new invitations and '{1}' existing preference label items were found.",
                            newInvitationsFromServer.Count,
                            invitationsFromLabel.Count);
                    }
                }
                else
                {
                    Logger.Verbose(
                        "Skipping saving missing unread invitations into to preferences label as no unread invitations were retrieved from the server when queried with a last invite ID of '{0}'.",
                        maximumLastReadId);
                }

                // Label invitations come first, and Distinct keeps the first element for each
                // room. Example: the label holds room A with ID 9, read; the server returns room A
                // with ID 12 and room B with ID 13, both new. The result is A with ID 9, still
                // read, and B with ID 13, new.
                var result = invitationsFromLabel.Concat(newInvitationsFromServer)
                    .Distinct(InvitationDuplicateComparer)
                    .ToList();
                Logger.Verbose(
                    "Returning distinct '{0}' invitations from a total of '{1}' read invitations and '{2}' unread invitations.",
                    result.Count,
                    invitationsFromLabel.Count,
                    newInvitationsFromServer.Count);
                return result;
            }
            catch (WrappedChatServerConnectionException chatEx)
            {
                // Connection, real-time and invalid-state errors become PreferencesLoadException
                // with ConnectionFailure. A failed server command becomes PreferencesLoadException
                // with RequestFailure. The original exception is kept as the inner exception.
                throw new PreferencesLoadException(
                    "Could not load preferences as the connection to the chat server failed. See the inner exception for details.",
                    chatEx,
                    PreferencesOperationFailureReason.ConnectionFailure);
            }
            catch (WrappedCommandFailedException chatEx)
            {
                throw new PreferencesLoadException(
                    "Could not load preferences as an error occurred on the remote server. See the inner exception for details.",
                    chatEx,
                    PreferencesOperationFailureReason.RequestFailure);
            }
            catch (WrappedRealTimeException realTimeEx)
            {
                throw new PreferencesLoadException(
                    "Could not load preferences as the connection to the chat server failed. See the inner exception for details.",
                    realTimeEx,
                    PreferencesOperationFailureReason.ConnectionFailure);
            }
            catch (InvalidOperationException invalidOpEx)
            {
                throw new PreferencesLoadException(
                    "Could not load preferences as the connection is not in a valid state. See the inner exception for details.",
                    invalidOpEx,
                    PreferencesOperationFailureReason.ConnectionFailure);
            }
        }

        /// <inheritdoc cref="IInvitationPreferencesProvider.MarkInvitationsAsReadAsync"/>
        public override async Task MarkInvitationsAsReadAsync(IInvitationId invitationId)
        {
            // The argument is checked before the disposal and endpoint state, so a null ID is
            // reported first.
            AssertionHelper.NotNull(invitationId, nameof(invitationId));
            this.DisposalFlag.AssertNotDisposed("Cannot mark invitations as read as this instance has been disposed");
            this.AssertGroupChatEndpointEstablished("mark invitations as read");

            // Only GroupInvitationId is accepted because the filter below compares its numeric Id
            // with each item's LastInviteId. Any other IInvitationId type gets an
            // ArgumentException.
            var markedAsReadInvitationId = invitationId as GroupInvitationId;
            if (markedAsReadInvitationId == null)
            {
                throw new ArgumentException($"Cannot mark invitations as read with unknown invitation identifier '{invitationId}'.", nameof(invitationId));
            }

            try
            {
                // The load runs inside the try block, so a PreferencesLoadException from it is
                // rethrown as a PreferencesSaveException.
                var label = await this.repositoryStrategy.GetAsync(forceLatest: false).ConfigureAwait(false);
                Logger.Verbose(
                    "Marking all invitations before ID '{0}' as read in a label of total size '{1}'.",
                    markedAsReadInvitationId,
                    label.Items.Count);
                var numberOfMarkedAsReadInvitations = 0;

                // Every item that is still new and has an ID at or below the given one is cleared.
                // Example: new items with IDs 3, 8 and 12, marked with 8, clear 3 and 8, leave 12
                // new and give a count of 2. Items that are already read are not counted.
                foreach (var invitationToMark in
                    label.Items
                        .Where(p => p.LastInviteId <= markedAsReadInvitationId.Id && p.IsNew))
                {
                    invitationToMark.IsNew = false;
                    ++numberOfMarkedAsReadInvitations;
                }

                // When nothing changed, the method returns without calling SetAsync, so there is
                // no repository write.
                if (numberOfMarkedAsReadInvitations == 0)
                {
                    Logger.Verbose(
                        "Skipping saving invitation preferences label back to server as no invitation items were marked as read before ID '{0}'.",
                        markedAsReadInvitationId);
                    return;
                }

                Logger.Verbose(
                    "Saving invitation preferences label back to server as '{0}' invitation items were marked as read before ID '{1}'.",
                    numberOfMarkedAsReadInvitations,
                    markedAsReadInvitationId);
                await this.repositoryStrategy.SetAsync(label).ConfigureAwait(false);
            }
            catch (PreferencesLoadException loadEx)
            {
                // Load and save failures are both surfaced as PreferencesSaveException with the
                // InvalidArguments reason, wrapping the original exception.
                throw new PreferencesSaveException(
                    "Could not mark invitations as read because invitations could not be loaded. See the inner exception for details.",
                    loadEx,
                    PreferencesOperationFailureReason.InvalidArguments);
            }
            catch (PreferencesSaveException saveEx)
            {
                throw new PreferencesSaveException(
                    "Could not mark invitations as read because invitations could not be saved. See the inner exception for details.",
                    saveEx,
                    PreferencesOperationFailureReason.InvalidArguments);
            }
        }

        /// <summary>
        /// A live invitation is written into the label before the base handler runs. Because this
        /// handler is async void, the base call happens only after the awaited load and save have
        /// finished or their failure has been logged.
        /// </summary>
        protected override async void OnChatRoomInvitationReceived(
            object sender,
            WrappedChatRoomInvitationEventArgs chatRoomInvitationEventArgs)
        {
            try
            {
                var groupId = chatRoomInvitationEventArgs.Invitation.ChatRoomSnapshot.ChatRoomUri.AbsoluteUri;
                var groupName = chatRoomInvitationEventArgs.Invitation.ChatRoomSnapshot.Name;
                var invitationId = chatRoomInvitationEventArgs.Invitation.InvitationId;
                Logger.Verbose(
                    "Handling receipt of invitation with ID '{0}' for group '{1}' with name '{2}' by loading preferences label for immediate saving.",
                    invitationId,
                    groupId,
                    groupName);

                var label = await this.repositoryStrategy.GetAsync(forceLatest: false).ConfigureAwait(false);
                Logger.Verbose(
                    "Inspecting loaded invitation preferences label of size '{0}' for existing item for group '{1}' and adding or replacing with new preference label item.",
                    label.Items.Count,
                    groupId);
                // Rooms are matched by Uri, ignoring case. Only the first matching item is
                // removed, so at most one existing item for the room is replaced per invitation.
                var existingInviteItemToRemove =
                    label.Items.FirstOrDefault(i => string.Equals(i.Uri, groupId, StringComparison.OrdinalIgnoreCase));
                if (existingInviteItemToRemove != null)
                {
                    Logger.Verbose(
                        "Removing existing invitation preferences label item with ID '{0}' for group '{1}', adding new item with ID '{2}' and saving preferences label.",
                        existingInviteItemToRemove.LastInviteId,
                        groupId,
                        invitationId);
                    label.Items.Remove(existingInviteItemToRemove);
                }
                else
                {
                    Logger.Verbose(
                        "Adding preferences label item with ID '{0}' for group '{1}' and saving preferences label.",
                        invitationId,
                        groupId);
                }

                // The replacement item is always new and takes the received invitation's ID. A
                // room that was read before becomes unread again until a mark-as-read call uses an
                // ID at or above this one.
                label.Items.Add(
                    new InvitationPreferenceItem
                    {
                        IsNew = true,
                        LastInviteId = invitationId,
                        Name = groupName,
                        ReceivedDate = chatRoomInvitationEventArgs.Invitation.PublishTime,
                        Uri = ChatIdHelper.NormalizeAndValidate(groupId, ChatType.Group)
                    });

                await this.repositoryStrategy.SetAsync(label).ConfigureAwait(false);
            }
            catch (PreferencesLoadException loadEx)
            {
                // Load and save failures are logged and not rethrown, so execution still reaches
                // the base handler below.
                Logger.Error(
                    "Failed to save new group invitation into preferences label as loading the label failed. See the exception for details.",
                    loadEx);
            }
            catch (PreferencesSaveException saveEx)
            {
                Logger.Error(
                    "Failed to save new group invitation into preferences label as saving the label failed. See the exception for details.",
                    saveEx);
            }

            // The base handler receives the same sender and event arguments whether or not the
            // label update succeeded.
            base.OnChatRoomInvitationReceived(sender, chatRoomInvitationEventArgs);
        }

        /// <summary>
        /// Converts an <see cref="IInvitationPreferenceItem"/> preferences label item into an <see cref="IInvitationPreference"/> instance.
        /// </summary>
        /// <param name="invitationPreferenceItem">The invitation preferences label item to create the invitation out of.</param>
        /// <returns>The invitation preference.</returns>
        private static IInvitationPreference GetInvitation(IInvitationPreferenceItem invitationPreferenceItem)
        {
            AssertionHelper.NotNull(invitationPreferenceItem, nameof(invitationPreferenceItem));

            // Display name metadata is attached only when the item has a non-empty Name. Otherwise
            // the invitation gets an empty metadata sequence.
            var label = !string.IsNullOrEmpty(invitationPreferenceItem.Name)
                ? EnumerableUtilities.CreateEnumerable<IInvitationMetadata>(new CaldaVex.Core.Collaboration.Model.Invitations.DisplayNameMetadata(invitationPreferenceItem.Name))
                : Enumerable.Empty<IInvitationMetadata>();
            // The item's LastInviteId becomes the invitation's GroupInvitationId, and
            // LoadInvitationsAsync casts it back to find its cursor. The Uri is normalized as a
            // group chat ID, and IsNew is carried over unchanged.
            var invitation = new InvitationPreference(
                new GroupInvitationId(invitationPreferenceItem.LastInviteId),
                ChatIdHelper.NormalizeAndValidate(invitationPreferenceItem.Uri, ChatType.Group),
                label,
                invitationPreferenceItem.IsNew);
            return invitation;
        }

        /// <summary>
        /// Defines an equality comparer instance used to compare two invitations for duplicates.
        /// </summary>
        private static readonly IEqualityComparer<IInvitationPreference> InvitationDuplicateComparer =
            new FunctionalEqualityComparer<IInvitationPreference>(
                (i1, i2) => i1.TargetId.Equals(i2.TargetId, StringComparison.OrdinalIgnoreCase),
                i => i.TargetId.GetHashCode());

        /// <summary>
        /// Defines the repository strategy that defines the repository to load and save invitations to.
        /// </summary>
        private readonly IRepositoryStrategy<IItemisedPreferencesLabel<IInvitationPreferenceItem>> repositoryStrategy;
    }
}
