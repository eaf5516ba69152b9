using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// This contains information for asynchronously setting meta data.
    /// </summary>
    /// @since 11.3.666
    /// @esterpackage
    /// @analyzed 11.3.666
    internal sealed class SetMetaDataAsyncResult : AbstractAgentAsyncResult<string>
    {
        /// <summary>
        /// The meta data.
        /// </summary>
        private readonly IDictionary<string, string> metaData;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetMetaDataAsyncResult"/> class.
        /// </summary>
        /// <param name="metaData">The meta data.</param>
        /// @since 11.3.666
        /// @analyzed 11.3.666
        public SetMetaDataAsyncResult(IDictionary<string, string> metaData, IAgentStateProvider agentStateProvider, IChannelProvider channelProvider, TimeSpan processTimeout, AsyncCallback callback, object state)
            : base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.metaData = metaData;
        }

        /// <summary>
        /// Processes the event.
        /// </summary>
        /// @since 17.3.1
        protected override void Process()
        {
            // The dictionary replaces the previous metadata as a whole; entries are not merged.
            base.AgentStateProvider.MetaData = metaData;
            Complete(true, string.Empty);
        }
    }
}
