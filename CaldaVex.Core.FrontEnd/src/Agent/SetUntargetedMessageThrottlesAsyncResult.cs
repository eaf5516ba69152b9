namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using CaldaVex.Core.Common.Concurrency.Apm;
    using CaldaVex.Core.Common.Throttling;

    /// <summary>
    /// Represents the result of the enqueueing of an asynchronous operation to set throttles on the agent.
    /// </summary>
    internal sealed class SetUntargetedMessageThrottlesAsyncResult : AbstractAsyncResult
    {
        #region Fields

        private readonly IAgentThrottleManager agentThrottleManager;
        private readonly IUntargetedThrottlePolicy untargetedMessagePolicy;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="SetUntargetedMessageThrottlesAsyncResult" /> class.
        /// </summary>
        public SetUntargetedMessageThrottlesAsyncResult(IAgentThrottleManager agentThrottleManager,
            IUntargetedThrottlePolicy untargetedMessagePolicy,
            AsyncCallback callback,
            object state)
            : base(callback, state)
        {
            this.agentThrottleManager = agentThrottleManager;
            this.untargetedMessagePolicy = untargetedMessagePolicy;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override void Process()
        {
            // Replaces the agent's untargeted message policy outright; the previous policy is not
            // merged or kept.
            this.agentThrottleManager.UntargetedMessageThrottlePolicy = this.untargetedMessagePolicy;
            // Completes synchronously because nothing here waits on the chat service; callers see
            // the result as soon as the policy is assigned.
            this.Complete(true);
        }

        #endregion
    }
}
