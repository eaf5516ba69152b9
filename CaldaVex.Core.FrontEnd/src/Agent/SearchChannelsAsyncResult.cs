/*
 * Searches the chat directory for groups and users matching a term and returns channel URIs mapped
 * to display names, sorted by name. Process sends one group-list request when group chat is
 * enabled and two user-list requests, by first name and by last name, when instant messaging is
 * enabled. Each list event adds its entries under resultLock and bumps a counter. CheckIfDone
 * completes the result once the counter equals the number of requests expected for the current
 * modalities. Recognised errors on an enabled modality, or a service-unavailable error, reject the
 * result.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Common.Logging;
    using Compatibility.Connectors;
    using Compatibility.Model.Contacts;
    using Compatibility.Model.Directory;
    using Compatibility.Model.Events;
    using Compatibility.Model.Search;
    using ErrorEvent = Compatibility.Model.Events.ErrorEvent;
    using SupportedModalities = Collaboration.Connectors.SupportedModalities;

    internal sealed class SearchChannelsAsyncResult : AbstractAgentAsyncResult<Dictionary<Uri, string>>
    {
        private readonly String searchTerm;

        private readonly IConnector connector;

        private readonly IChatEventRouter chatEventRouter;

        private readonly IChannelService channelService;

        /// <summary>
        /// Guards completedSearchOperationsCount and searchResults, because list events can be
        /// handled concurrently.
        /// </summary>
        private readonly Object resultLock = new Object();

        /// <summary>
        /// Keyed by channel URI, so a user found by both the first-name and last-name searches
        /// appears once; a later hit overwrites an earlier one.
        /// </summary>
        private readonly IDictionary<Uri, String> searchResults = new Dictionary<Uri, String>();

        /// <summary>
        /// Counts list events handled so far. It is compared with
        /// CalculateExpectedSearchOperationsCount to decide completion.
        /// </summary>
        private Int32 completedSearchOperationsCount;

        public SearchChannelsAsyncResult(
            String searchTerm,
            IConnector connector,
            IChatEventRouter chatEventRouter,
            IChannelService channelService,
            IAgentStateProvider agentStateProvider,
            IChannelProvider channelProvider,
            TimeSpan processTimeout,
            AsyncCallback callback,
            Object state)
            : base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.searchTerm = searchTerm;
            this.connector = connector;
            this.chatEventRouter = chatEventRouter;
            this.channelService = channelService;
        }

        /// <summary>
        /// Detaches the three handlers attached in Process.
        /// </summary>
        protected override void OnComplete()
        {
            if (this.chatEventRouter != null)
            {
                this.chatEventRouter.GroupDirectoryListEventReceived -= this.OnGroupDirectoryListEventReceived;
                this.chatEventRouter.UserDirectoryListEventReceived -= this.OnUserDirectoryListEventReceived;
                this.chatEventRouter.ErrorEventReceived -= this.OnErrorEventReceived;
            }
        }

        protected override void Process()
        {
            // Modalities are read again in every handler and in the count calculation. A change
            // during the search therefore alters which events are accepted and how many are
            // expected.
            SupportedModalities enabledModalities = this.AgentStateProvider.SupportedModalities;
            Logger.Verbose(
                "Processing operation to search channels based on search term '{0}' with supported modalities '{1}'.",
                this.searchTerm,
                enabledModalities);

            String operationName = "search channels by search term '" + this.searchTerm + "'";

            // On a failed check no handlers are attached and no requests are sent.
            if (!this.CheckAgentIsActive(operationName))
            {
                return;
            }

            // Subscriptions come before any request, so no reply can arrive unobserved.
            this.chatEventRouter.GroupDirectoryListEventReceived += this.OnGroupDirectoryListEventReceived;
            this.chatEventRouter.UserDirectoryListEventReceived += this.OnUserDirectoryListEventReceived;
            this.chatEventRouter.ErrorEventReceived += this.OnErrorEventReceived;

            // If neither modality is enabled, no request is sent, no list event arrives and
            // nothing in this class completes the result.
            if (enabledModalities.HasFlag(SupportedModalities.GroupChat))
            {
                Logger.Verbose(
                    "Requesting group list for search term '{0}' as the supported modalities are '{1}'.",
                    this.searchTerm,
                    enabledModalities);

                this.connector.RequestGroupList(this.searchTerm);
            }
            else
            {
                Logger.Verbose(
                    "Skipping requesting group list for search term '{0}' as the supported modalities are '{1}'.",
                    this.searchTerm,
                    enabledModalities);
            }

            // Two separate user searches are needed because each filter targets one field. Each
            // reply counts toward the expected total of 2 for instant messaging.
            if (enabledModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                Logger.Verbose(
                    "Requesting user list for search term '{0}' on first name as the supported modalities are '{1}'.",
                    this.searchTerm,
                    enabledModalities);

                var firstNameFilter = new Dictionary<UserField, String> {{UserField.FirstName, this.searchTerm}};
                this.connector.RequestUserList(firstNameFilter, 0, 10000, UserField.FirstName, SortDirection.Asc);

                Logger.Verbose(
                    "Requesting user list for search term '{0}' on last name as the supported modalities are '{1}'.",
                    this.searchTerm,
                    enabledModalities);

                var lastNameFilter = new Dictionary<UserField, String> {{UserField.LastName, this.searchTerm}};
                this.connector.RequestUserList(lastNameFilter, 0, 10000, UserField.LastName, SortDirection.Asc);
            }
            else
            {
                Logger.Verbose(
                    "Skipping requesting user list for search term '{0}' as the supported modalities are '{1}'.",
                    this.searchTerm,
                    enabledModalities);
            }
        }

        private void OnErrorEventReceived(
            Object sender,
            ChatEventEventArgs<ErrorEvent> chatEventEventArgs)
        {
            String error = chatEventEventArgs.ChatEvent.Error;

            // Service-unavailable rejects the search whatever modalities are enabled. All error
            // names here are compared ignoring case.
            if (error.Equals(ErrorType.ServiceNotAvailable.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                Logger.Error(
                    "Failed to complete channel search as a service not available error was returned. The async result will be rejected.");

                this.Complete(false, new InvalidOperationException("Service is unavailable"));
            }
            else
            {
                SupportedModalities enabledModalities = this.AgentStateProvider.SupportedModalities;
                // A group-list failure only rejects the search when group chat is enabled;
                // otherwise it is logged and ignored.
                if (error.Equals(ErrorType.RequestGroupListFailed.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    if (!enabledModalities.HasFlag(SupportedModalities.GroupChat))
                    {
                        Logger.Verbose(
                            "Ignoring group list search failed error for search term '{0}' as the supported modalities are '{1}'.",
                            this.searchTerm,
                            enabledModalities);
                    }
                    else
                    {
                        Logger.Error(
                            "Failed to complete channel search as a '{0}' error was returned. The async result will be rejected.",
                            error);

                        this.Complete(
                            false,
                            new ChannelRequestFailedException("Searching for groups failed"));
                    }
                }
                else if (error.Equals(ErrorType.SearchUsersFailed.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    if (!enabledModalities.HasFlag(SupportedModalities.InstantMessaging))
                    {
                        Logger.Verbose(
                            "Ignoring user list search failed error for search term '{0}' as the supported modalities are '{1}'.",
                            this.searchTerm,
                            enabledModalities);
                    }
                    else
                    {
                        Logger.Error(
                            "Failed to complete channel search as a '{0}' error was returned. The async result will be rejected.",
                            error);

                        this.Complete(
                            false,
                            new ChannelRequestFailedException("Searching for users failed"));
                    }
                }
                else
                {
                    // Unknown error types leave the search running.
                    Logger.Verbose("Ignoring error event in channel search for search term '{0}' as error type '{1}' is not recognized.", this.searchTerm, error);
                }
            }
        }

        [SuppressMessage("Microsoft.ReliabilityBreakingChanges", "RCS1163:UnusedParameter.", Justification = "Retained due to naming convention.")]
        private void OnUserDirectoryListEventReceived(
            Object sender,
            ChatEventEventArgs<UserDirectoryListEvent> chatEventEventArgs)
        {
            UserDirectoryListEvent userDirectoryListEvent = chatEventEventArgs.ChatEvent;

            // A list event for a disabled modality is dropped before the lock and does not advance
            // the counter.
            SupportedModalities enabledModalities = this.AgentStateProvider.SupportedModalities;
            if (!enabledModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                Logger.Verbose(
                    "Ignoring user directory list for channel search for search term '{0}' as the enabled modalities are '{1}'.",
                    this.searchTerm,
                    enabledModalities);

                return;
            }

            lock (this.resultLock)
            {
                // Every user-list event counts as one completed search, even if it has no users.
                this.completedSearchOperationsCount++;

                Logger.Verbose(
                    "Handling user directory list for channel search (search {0} of {1} with search term '{2}').",
                    this.completedSearchOperationsCount,
                    this.CalculateExpectedSearchOperationsCount(),
                    this.searchTerm);

                if (userDirectoryListEvent.Users != null)
                {
                    foreach (DirectoryUser user in userDirectoryListEvent.Users)
                    {
                        Uri channelUri = this.channelService.TranslateChatConnectionChannelUri(user.UserId);
                        // When DisplayName is null the name is built from the parts, e.g. Ann and
                        // Lee give "Ann Lee".
                        String name = user.DisplayName ?? user.FirstName + " " + user.LastName;

                        this.searchResults[channelUri] = name;
                    }
                }

                // Called inside the lock, so only the handler that brings the counter to the
                // expected total sees equality and completes.
                this.CheckIfDone();
            }
        }

        [SuppressMessage("Microsoft.ReliabilityBreakingChanges", "RCS1163:UnusedParameter.", Justification = "Retained due to naming convention.")]
        private void OnGroupDirectoryListEventReceived(
            Object sender,
            ChatEventEventArgs<GroupDirectoryListEvent> chatEventEventArgs)
        {
            GroupDirectoryListEvent groupDirectoryListEvent = chatEventEventArgs.ChatEvent;

            SupportedModalities enabledModalities = this.AgentStateProvider.SupportedModalities;
            if (!enabledModalities.HasFlag(SupportedModalities.GroupChat))
            {
                Logger.Verbose(
                    "Ignoring group directory list for channel search for search term '{0}' as the enabled modalities are '{1}'.",
                    this.searchTerm,
                    enabledModalities);

                return;
            }

            // Same locking and counting as the user handler, with group Name as the display value.
            lock (this.resultLock)
            {
                this.completedSearchOperationsCount++;

                Logger.Verbose(
                    "Handling group directory list for channel search (search {0} of {1} with search term '{2}').",
                    this.completedSearchOperationsCount,
                    this.CalculateExpectedSearchOperationsCount(),
                    this.searchTerm);

                if (groupDirectoryListEvent.Groups != null)
                {
                    foreach (Group group in groupDirectoryListEvent.Groups)
                    {
                        Uri channelUri = this.channelService.TranslateChatConnectionChannelUri(group.Id);
                        this.searchResults[channelUri] = group.Name;
                    }
                }

                this.CheckIfDone();
            }
        }

        /// <summary>
        /// One group search plus two user searches: both modalities give 3, group chat alone gives
        /// 1, instant messaging alone gives 2, and neither gives 0.
        /// </summary>
        private Int32 CalculateExpectedSearchOperationsCount()
        {
            Int32 result = 0;

            SupportedModalities enabledModalities = this.AgentStateProvider.SupportedModalities;
            if (enabledModalities.HasFlag(SupportedModalities.GroupChat))
            {
                result += 1;
            }

            if (enabledModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                result += 2;
            }

            return result;
        }

        private void CheckIfDone()
        {
            Int32 expectedTotalSearchOperationsCount = this.CalculateExpectedSearchOperationsCount();
            // Equality, not greater-or-equal, so events beyond the expected total do not complete
            // the result again.
            if (this.completedSearchOperationsCount != expectedTotalSearchOperationsCount)
            {
                Logger.Verbose(
                    "Abandoning declaring operation to search for channels using search term '{0}' as only '{1}' out of '{2}' search operations has completed.",
                    this.searchTerm,
                    this.completedSearchOperationsCount,
                    expectedTotalSearchOperationsCount);

                return;
            }

            // Entries are sorted by display name before being copied into a new dictionary for the
            // result.
            var result = this.searchResults.OrderBy(r => r.Value).ToDictionary(k => k.Key, k => k.Value);

            Logger.Verbose(
                "Declaring operation to search for channels using search term '{0}' as complete as '{1}' channel(s) from '{2}' searches have been obtained.",
                this.searchTerm,
                result.Count,
                this.completedSearchOperationsCount);

            this.Complete(false, result);
        }
    }
}
