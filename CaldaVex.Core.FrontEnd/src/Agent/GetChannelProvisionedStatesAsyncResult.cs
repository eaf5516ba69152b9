/*
 * Reports a provisioned state for each requested channel URI. The states are read from the channel
 * provider's ProvisionedChannelStates, and channels with no entry are reported as Idle. The work
 * completes synchronously inside Process.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Collections;
    using Common.Logging;

    internal sealed class GetChannelProvisionedStatesAsyncResult : AbstractAgentAsyncResult<IDictionary<Uri, ChannelProvisionedState>>
    {
        private readonly IEnumerable<Uri> channelIds;

        public GetChannelProvisionedStatesAsyncResult(
            IEnumerable<Uri> channelIds,
            IAgentStateProvider agentStateProvider,
            IChannelProvider channelProvider,
            TimeSpan processTimeout,
            AsyncCallback callback,
            Object state)
            : base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.channelIds = channelIds;
        }

        protected override void Process()
        {
            Logger.Verbose("Processing operation to get provisioned state of {0} channels.", this.channelIds.Count());

            var uriEqualityComparer = new FunctionalEqualityComparer<Uri>(
                (uri1, uri2) => uri1.AbsoluteUri.Equals(uri2.AbsoluteUri, StringComparison.OrdinalIgnoreCase),
                uri => uri.AbsoluteUri.ToLowerInvariant().GetHashCode());

            // Folds the input into one dictionary; an empty input completes with an empty
            // dictionary.
            Dictionary<Uri, ChannelProvisionedState> result = this.channelIds.Aggregate(
                new Dictionary<Uri, ChannelProvisionedState>(uriEqualityComparer),
                (channelStates, channelId) => AddAllProvisionedChannelStates(channelStates, channelId));

            this.Complete(true, result);
        }

        private Dictionary<Uri, ChannelProvisionedState> AddAllProvisionedChannelStates(Dictionary<Uri, ChannelProvisionedState> channelStates, Uri channelId)
        {
            // A duplicate URI under the comparer above is skipped, so the first occurrence keeps
            // its entry.
            if (!channelStates.ContainsKey(channelId))
            {
                // This lookup uses the provider dictionary's own key comparison, not the
                // case-insensitive comparer above.
                ChannelProvisionedState provisionedState = ChannelProvider.ProvisionedChannelStates.ContainsKey(channelId) ? ChannelProvider.ProvisionedChannelStates[channelId] : ChannelProvisionedState.Idle;
                channelStates.Add(channelId, provisionedState);
            }

            return channelStates;
        }
    }
}
