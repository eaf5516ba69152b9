/*
 * Applies a targeted message throttle policy to the agent throttle manager and completes at once
 * inside Process, with no agent checks and no result value.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using Common.Concurrency.Apm;
    using Common.Throttling;

    internal sealed class SetTargetedMessageThrottlesAsyncResult : AbstractAsyncResult
    {
        private readonly IAgentThrottleManager agentThrottleManager;

        private readonly ITargetedThrottlePolicy targetedMessagePolicy;

        public SetTargetedMessageThrottlesAsyncResult(
            IAgentThrottleManager agentThrottleManager,
            ITargetedThrottlePolicy targetedMessagePolicy,
            AsyncCallback callback,
            Object state)
            : base(callback, state)
        {
            this.agentThrottleManager = agentThrottleManager;
            this.targetedMessagePolicy = targetedMessagePolicy;
        }

        protected override void Process()
        {
            // The property is assigned the given policy as is, with no null check, and Complete
            // follows directly.
            this.agentThrottleManager.TargetedMessageThrottlePolicy = this.targetedMessagePolicy;
            this.Complete(true);
        }
    }
}
