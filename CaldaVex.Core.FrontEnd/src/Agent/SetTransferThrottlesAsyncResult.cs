namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using CaldaVex.Core.Common.Concurrency.Apm;
    using CaldaVex.Core.Common.Throttling;

    /// <summary>
    /// Represents the result of the enqueueing of an asynchronous operation to set throttles on the agent.
    /// </summary>
    internal sealed class SetTransferThrottlesAsyncResult : AbstractAsyncResult
    {
        #region Fields

        private readonly IAgentThrottleManager agentThrottleManager;
        private readonly IUntargetedThrottlePolicy fileUploadPolicy;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="SetTransferThrottlesAsyncResult" /> class.
        /// </summary>
        public SetTransferThrottlesAsyncResult(IAgentThrottleManager agentThrottleManager,
            IUntargetedThrottlePolicy fileUploadPolicy,
            AsyncCallback callback,
            object state)
            : base(callback, state)
        {
            this.agentThrottleManager = agentThrottleManager;
            this.fileUploadPolicy = fileUploadPolicy;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override void Process()
        {
            // Replaces the agent's file upload policy outright; nothing is merged with the
            // previous policy, so passing null leaves whatever the throttle manager does with a
            // null policy.
            this.agentThrottleManager.FileUploadThrottlePolicy = this.fileUploadPolicy;
            // Completes synchronously, since the assignment is the whole operation and there is no
            // chat service round trip to wait for.
            this.Complete(true);
        }

        #endregion
    }
}
