namespace CaldaVex.Core.Ucma.GroupMessaging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Session;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;






    // NOTE We can't simply remove the pool affinity information once the operation has finished. The search
    // results are paginated and only get displayed when the user scrolls down to the next page. We cannot
    // however distinguish between fetching the next part of the results and initiating an entirely new search.
    // Thus the group pool affinity must remain valid and accessible through the group look up service even
    // after the operation has completed.

    internal sealed class SearchGroupsAsyncOperation :
        AbstractIncrementalAsyncOperation<string, DirectoryGroup>
    {
        // Some clients only add the search text to the URI without encoding the space. This then isn't a valid
        // URI. So to work around this, it automatically gets encoded as we're not handling the case of '+' as
        // an alias.
        private static readonly char[] SearchTermSeparatorCharacters = { ' ' };

        private readonly string criteria;

        private readonly IEnumerable<IWrappedGroupChatEndpoint> groupChatEndpoints;

        private readonly IGroupPoolAffinityCache groupPoolAffinityCache;

        private readonly ICounter groupSearchesCounter;


        public SearchGroupsAsyncOperation(
            string criteria,
            IEnumerable<IWrappedGroupChatEndpoint> groupChatEndpoints,
            IGroupPoolAffinityCache groupPoolAffinityCache,
            ICounter groupSearchesCounter,
            IProgress<QueryProgressNotification<string, DirectoryGroup>> progressHandler,
            CancellationToken cancellationToken)
            : base(progressHandler, cancellationToken)
        {
            AssertionHelper.NotNull(criteria, "criteria");
            AssertionHelper.NotNull(groupChatEndpoints, "groupChatEndpoints");
            AssertionHelper.NotNull(groupPoolAffinityCache, "groupPoolAffinityCache");
            AssertionHelper.NotNull(groupSearchesCounter, "groupSearchesCounter");

            // Runs of spaces collapse to one and leading or trailing spaces are dropped, so "  foo
            // bar " becomes "foo bar". All-space criteria becomes the empty string and is still
            // sent to every server.
            this.criteria = string.Join(" ", criteria.Split(SearchTermSeparatorCharacters, StringSplitOptions.RemoveEmptyEntries));
            this.groupChatEndpoints = groupChatEndpoints;
            this.groupSearchesCounter = groupSearchesCounter;
            this.groupPoolAffinityCache = groupPoolAffinityCache;
        }


        /// <summary>
        /// Each endpoint catches its own failures and records them as global errors, so one failing
        /// server doesn't stop results from the others and Complete is still reached.
        /// </summary>
        protected override async void DoProcess()
        {
            // Select is lazy; the searches start only when Task.WhenAll enumerates the sequence,
            // all of them concurrently.
            var searchTasks = this.groupChatEndpoints
                .Select(this.SearchEndpointAsync);

            await Task.WhenAll(searchTasks);

            // Runs once every endpoint search has finished, whether it added results or errors.
            this.Complete();
        }

        private static DirectoryGroup GetDirectoryGroup(WrappedChatRoomSnapshot chatRoomSnapshot, IWrappedGroupChatEndpoint endpoint)
        {
            AssertionHelper.NotNull(chatRoomSnapshot, "chatRoomSnapshot");

            // Metadata comes from one room snapshot, and the environment entry names the server
            // configuration it was found on, so rooms with the same name on different servers can
            // be told apart.
            var groupMetadata = EnumerableUtilities.CreateEnumerable<IGroupMetadata>(
                new TopicMetadata(chatRoomSnapshot.Topic),
                new DescriptionMetadata(chatRoomSnapshot.Description),
                new NameMetadata(chatRoomSnapshot.Name),
                new NumberOfUsersMetadata(chatRoomSnapshot.NumberOfParticipants),
                new EnvironmentMetadata(endpoint.GroupChatServices.ServerConfiguration.DisplayName));

            // The group ID is the room URI, normalized and validated as a group chat ID. Invalid
            // URIs surface as exceptions caught in SearchEndpointAsync.
            return new DirectoryGroup(ChatIdHelper.NormalizeAndValidate(chatRoomSnapshot.ChatRoomUri.AbsoluteUri, ChatType.Group), groupMetadata);
        }

        private async Task SearchEndpointAsync(IWrappedGroupChatEndpoint endpoint)
        {
            AssertionHelper.NotNull(endpoint, "endpoint");

            try
            {
                List<WrappedChatRoomSnapshot> chatRoomSnapshots = (await endpoint.GroupChatServices.BrowseChatRoomsByCriteriaAsync(this.criteria))
                    .ToList();

                // Counts only searches whose response arrived; failed calls throw before this line
                // and are not counted.
                this.groupSearchesCounter.Increment(1L);

                // Dictionary.Add throws ArgumentException on a duplicate group ID. That exception
                // is caught below and recorded as a global error, dropping this endpoint's whole
                // batch.
                var directoryGroups = new Dictionary<string, DirectoryGroup>();

                foreach (WrappedChatRoomSnapshot chatRoomSnapshot in chatRoomSnapshots)
                {
                    DirectoryGroup directoryGroup = GetDirectoryGroup(chatRoomSnapshot, endpoint);

                    directoryGroups.Add(directoryGroup.GroupId, directoryGroup);

                    // The pool is recorded while results are built and kept after completion,
                    // because later pages need it to reach the room.
                    this.groupPoolAffinityCache.SetPoolAddress(directoryGroup.GroupId, endpoint.LookupServerAddress.ToString());
                }

                // We should only receive search results from a single server at a time to ensure that
                // unrelated groups don't get mixed together. We add the results as they arrive in order to
                // have a streaming clients. These are later rearranged into pages by the
                // IncrementalOperationResultReader.
                this.AddResults(directoryGroups, (groupId, existingValue, newValue) =>
                {
                    // When the same group ID is already present, a new value replaces the old one
                    // only if it has a value.
                    if (newValue.HasValue)
                    {
                        return newValue;
                    }

                    return existingValue;
                });
            }
            catch (WrappedChatServerConnectionException e)
            {
                // We cannot know whether the connection to the server experienced problems while processing
                // this command or whether it was already in a bad state and thus didn't process it at all.
                var exception = new InvalidOperationException("Failed to search for groups as the connection to the chat server is in an invalid state to process the request. See the inner exception for details.", e);

                this.AddGlobalError(exception);
            }
            catch (WrappedRealTimeException e)
            {
                // We cannot know whether the remote party has received the request or not.
                var exception = new GroupSearchException("Failed to search for groups. See the inner exception for details.", e, SearchFailureReason.Unknown);

                this.AddGlobalError(exception);
            }
            catch (WrappedCommandFailedException e)
            {
                // A busy server gets its own failure reason; the early return keeps it from also
                // being reported as an invalid response.
                if (GroupChatErrorHelper.IsServerBusyException(e))
                {
                    var exception = new GroupSearchException("Failed to perform group search as the chat server is busy. See the inner exception for details.", e, SearchFailureReason.ServiceBusy);

                    this.AddGlobalError(exception);

                    return;
                }

                var otherFailureException = new GroupSearchException("Failed to search for groups as the chat server failed to process the command. See the inner exception for details.", e, SearchFailureReason.InvalidResultsSet);

                this.AddGlobalError(otherFailureException);
            }
            // If the URI is invalid this will be thrown when the OCS library constructs its internal URI
            // representation.
            catch (InvalidOperationException e)
            {
                this.AddGlobalError(e);
            }
            // If the URL is relative, the OCS wrapper raises this error.
            catch (ArgumentException e)
            {
                this.AddGlobalError(e);
            }
        }
    }
}
