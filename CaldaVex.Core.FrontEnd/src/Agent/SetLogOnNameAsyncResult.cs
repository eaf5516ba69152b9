using System;

using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// This is a helper class that implements asynchronous functionality to set the identifier
    /// to be used when creating endpoints and connecting.
    /// </summary>
    /// @since 11.1.370
    /// @esterpackage
    /// @analyzed 11.3.752
    internal sealed class SetLogOnNameAsyncResult : AbstractAgentAsyncResult<string>
    {
        /// <summary>
        /// The log on name.
        /// </summary>
        private readonly string logOnName;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetLogOnNameAsyncResult"/> class.
        /// </summary>
        /// <param name="logOnName">The log on name.</param>
        /// @since 11.1.370
        /// @analyzed 11.2.673
        public SetLogOnNameAsyncResult(string logOnName, IAgentStateProvider agentStateProvider, IChannelProvider channelProvider, TimeSpan processTimeout, AsyncCallback callback, object state)
            : base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.logOnName = logOnName;
        }

        /// <summary>
        /// Processes the event.
        /// </summary>
        /// @since 17.3.1
        protected override void Process()
        {
            Logger.Verbose("Processing operation to set new log on name: '{0}'.", logOnName);
            // The new name is only stored on the agent state, with nothing sent to the chat
            // system, so the operation always completes synchronously with an empty string.
            base.AgentStateProvider.LogOnName = logOnName;
            Complete(true, string.Empty);
        }
    }
}
