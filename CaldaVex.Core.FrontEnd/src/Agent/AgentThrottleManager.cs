/*
 * Holds the latest file upload, targeted message and untargeted message throttle policies and
 * applies them to whatever connector the agent connection manager currently owns. Setting a policy
 * always stores it, pushes it to the live connector only while the agent is Activating or Active,
 * and disposes the policy it replaced. Because a reconnect creates a new connector, the handler
 * for the agent's move to Activating copies all three stored policies onto that new connector.
 */
using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Throttling;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;

namespace CaldaVex.Core.FrontEnd.Agent
{
    internal sealed class AgentThrottleManager:IAgentThrottleManager
    {
        public IUntargetedThrottlePolicy FileUploadThrottlePolicy
        {
            get=>fileUploadThrottlePolicy;
            set=>SetThrottlePolicy(
                "File Upload Policy",
                value,
                fileUploadThrottlePolicy,
                futp=>fileUploadThrottlePolicy=futp,
                (tc,futp)=>tc.FileUploadPolicy=futp);
        }

        public ITargetedThrottlePolicy TargetedMessageThrottlePolicy
        {
            get=>targetedMessageThrottlePolicy;
            set=>SetThrottlePolicy(
                "Targeted Message Policy",
                value,
                targetedMessageThrottlePolicy,
                tmtp=>targetedMessageThrottlePolicy=tmtp,
                (tc,tmtp)=>tc.TargetedMessagePolicy=tmtp);
        }

        public IUntargetedThrottlePolicy UntargetedMessageThrottlePolicy
        {
            get=>untargetedMessageThrottlePolicy;
            set=>SetThrottlePolicy(
                "Untargeted Message Policy",
                value,
                untargetedMessageThrottlePolicy,
                utmp=>untargetedMessageThrottlePolicy=utmp,
                (tc,utmp)=>tc.UntargetedMessagePolicy=utmp);
        }

        private readonly IAgentConnectionManager agentConnectionManager;
        private readonly IAgentStateProvider agentStateProvider;

        /// <summary>
        /// These fields keep the policies while no connector exists, so the next activation can
        /// apply them; each may be null until its property is set.
        /// </summary>
        private volatile IUntargetedThrottlePolicy fileUploadThrottlePolicy;
        private volatile ITargetedThrottlePolicy targetedMessageThrottlePolicy;
        private volatile IUntargetedThrottlePolicy untargetedMessageThrottlePolicy;

        public AgentThrottleManager(IAgentConnectionManager agentConnectionManager,IAgentStateProvider agentStateProvider)
        {
            this.agentConnectionManager=agentConnectionManager;
            this.agentStateProvider=agentStateProvider;

            this.agentStateProvider.StateChanged+=OnAgentStateChanged;
        }

        public void Dispose()
        {
            agentStateProvider.StateChanged-=OnAgentStateChanged;
        }

        private void OnAgentStateChanged(object sender,AgentStateChangedEventArgs agentStateChangedEventArgs)
        {
            // Only Activating matters here, since that is when the connection manager has just
            // created a connector that has none of these policies yet.
            if(agentStateChangedEventArgs.NewState != AgentState.Activating)
            {
                // We are only interested in the agent activating as this means the connector has been setup and logged on.
                return;
            }

            Logger.Verbose($"Setting throttles on new connector as part of agent activation process.");

            // This reads the connector at the moment of the state change and depends on it already
            // being assigned when Activating is raised.
            var connector=agentConnectionManager.Connector;
            connector.FileUploadPolicy=fileUploadThrottlePolicy;
            connector.TargetedMessagePolicy=targetedMessageThrottlePolicy;
            connector.UntargetedMessagePolicy=untargetedMessageThrottlePolicy;
        }

        /// <summary>
        /// Stores the new policy through localSetterAction first, so a later activation always
        /// picks it up, even if the agent is Idle now.
        /// </summary>
        private void SetThrottlePolicy<T>(string policyName,T newThrottlePolicy,T oldThrottlePolicy,
            Action<T> localSetterAction,Action<IThrottlingConnector,T> connectorSetterAction)
            where T:class,IThrottlePolicy
        {
            // Set the passed in policy on the local field first.
            localSetterAction.Invoke(newThrottlePolicy);

            // In the Idle and Deactivating states the connector is missing or being disposed, so
            // the policy is only stored.
            if(agentStateProvider.State == AgentState.Activating
                || agentStateProvider.State == AgentState.Active)
            {
                Logger.Verbose($"Setting policy '{policyName}' on current connector as agent is in state '{agentStateProvider.State}'.");

                // If we are in an activating or active state this means the policy can have an impact on the current connection so pass it to the connector.
                connectorSetterAction.Invoke(agentConnectionManager.Connector,newThrottlePolicy);
            }
            else
            {
                Logger.Verbose($"Saving policy '{policyName}' without setting on connector as agent is in state '{agentStateProvider.State}'.");
            }

            // Once the new policy has been set dispose of the old one.
            if(!ReferenceEquals(oldThrottlePolicy,newThrottlePolicy))
            {
                // Assigning the same instance again must not dispose the policy that is still in
                // use; a null old policy is skipped.
                oldThrottlePolicy?.Dispose();
            }
        }
    }
}
