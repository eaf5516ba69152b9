namespace CaldaVex.Core.Host.Modules.FoundationApi.Services.Collaboration
{
    using System;
    using System.IO;
    using System.ServiceModel;

    using CaldaVex.Core.FrontEnd.Agent;
    using AgentClaimTypes = CaldaVex.Core.Collaboration.Connectors.ClaimTypes;

    /// <summary>
    ///     Runs the calls of the agent that the token's agent-id claim names, each as the agent's begin and end pair.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public sealed class CollaborationFoundationService : AbstractFoundationService, ICollaborationFoundationService
    {
        internal CollaborationFoundationService(FoundationApiModule module) : base(module)
        {
        }

        public Stream GetChannels()
        {
            return Respond(() =>
            {
                var agent = GetAgent();
                return agent.EndGetChannels(agent.BeginGetChannels(null, null));
            });
        }

        /// <summary>
        ///     Searches the channels, waiting as long as <c>foundationapi.service.searchchannels.timeoutseconds</c> says.
        /// </summary>
        public Stream SearchChannels(string searchTerm)
        {
            return Respond(() =>
            {
                var agent = GetAgent();
                var result = agent.BeginSearchChannels(searchTerm, null, null);
                if (!result.AsyncWaitHandle.WaitOne(Module.Configuration.SearchChannelsTimeout))
                {
                    throw new TimeoutException("The channel search did not complete within '" + Module.Configuration.SearchChannelsTimeout + "'.");
                }

                return agent.EndSearchChannels(result);
            });
        }

        public Stream GetChannelMessages(string channelId, int take)
        {
            return Respond(() =>
            {
                var agent = GetAgent();
                return agent.EndGetChannelMessages(agent.BeginGetChannelMessages(new Uri(channelId), take, null, null));
            });
        }

        public Stream SendMessage(Stream message)
        {
            return Respond(() =>
            {
                var agent = GetAgent();
                return agent.EndSendMessage(agent.BeginSendMessage(null, Read<Message>(message), null, null));
            });
        }

        public Stream GetEvents(long lastReceivedEventId)
        {
            return Respond(() =>
            {
                var agent = GetAgent();
                return agent.EndGetEvents(agent.BeginGetEvents(new EventFilter { LastReceivedEventId = lastReceivedEventId }, null, null));
            });
        }

        public override string ToString()
        {
            return "[Foundation API Collaboration Service]";
        }

        private IAgent GetAgent()
        {
            var agentId = Authenticate().FindFirst(AgentClaimTypes.AgentId)?.Value;
            if (agentId == null)
            {
                throw new UnauthorizedAccessException("The token names no agent.");
            }

            return Module.Agents.GetAgent(agentId);
        }
    }
}
