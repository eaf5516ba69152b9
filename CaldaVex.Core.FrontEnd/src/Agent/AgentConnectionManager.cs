/*
 * Keeps one agent logged on to the chat system and reconnects it after a failure. Start checks
 * that the agent is Idle, subscribes to log-on name changes and calls Reconnect at once. Reconnect
 * builds a fresh throttled connector and event router, moves the agent to Activating and sends a
 * log-on. The router's success event moves the agent to Active and copies the server's
 * capabilities into the channel service. A log-on failure, a disconnection or a new log-on name
 * tears the connector down to Idle and asks the reconnect scheduler to run Reconnect again.
 */
using System;
using System.Security.Claims;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// The agent state provider is shared with other components, and its State value drives the
    /// flow here: Idle, then Activating, then Active, and back through Deactivating to Idle.
    /// </summary>
    internal sealed class AgentConnectionManager:IAgentConnectionManager
    {
        /// <summary>
        /// This is null before the first Reconnect and after each cleanup, and a new instance
        /// replaces it on every reconnect, so callers must not hold on to it.
        /// </summary>
        public IThrottlingConnector Connector{get;private set;}

        public IChatEventRouter ChatEventRouter{get;private set;}

        private readonly IChannelService channelService;

        private readonly IAgentStateProvider agentStateProvider;

        private readonly IThrottlingLegacyConnectorFactory throttlingLegacyConnectorFactory;

        /// <summary>
        /// This policy is reset only on a successful log-on, so whatever state it keeps through
        /// repeated failed reconnects starts over once a connection succeeds.
        /// </summary>
        private readonly ISchedulingPolicy reconnectSchedulingPolicy;

        private readonly ITaskQueueTaskScheduler reconnectTaskQueueTaskScheduler;

        private readonly IScheduledTaskQueue scheduledTaskQueue;

        /// <summary>
        /// This flag is never cleared, so Start can succeed at most once per instance, even after
        /// Dispose.
        /// </summary>
        private bool started;

        public AgentConnectionManager(IChannelService channelService,IAgentStateProvider agentStateProvider,
            IThrottlingLegacyConnectorFactory throttlingLegacyConnectorFactory,
            IScheduledTaskQueue scheduledTaskQueue,
            ITaskQueueTaskScheduler reconnectTaskQueueTaskScheduler,
            ISchedulingPolicy reconnectSchedulingPolicy)
        {
            this.channelService=channelService;
            this.agentStateProvider=agentStateProvider;
            this.throttlingLegacyConnectorFactory=throttlingLegacyConnectorFactory;
            this.scheduledTaskQueue=scheduledTaskQueue;
            this.reconnectTaskQueueTaskScheduler=reconnectTaskQueueTaskScheduler;
            this.reconnectSchedulingPolicy = reconnectSchedulingPolicy;

            // Reconnect is registered as the scheduler's task here, and HandleDisconnection only
            // calls Schedule on it, so every scheduled reconnect goes through the Idle guard in
            // Reconnect.
            this.reconnectTaskQueueTaskScheduler.SetTask(new SchedulableActionTask($"Reconnect agent '{this.agentStateProvider.AgentId}'.",Reconnect));
        }

        public void Start()
        {
            if(started)
            {
                throw new InvalidOperationException("Cannot start the connection manager as the manager is already started.");
            }

            if(agentStateProvider.State!=AgentState.Idle)
            {
                throw new InvalidOperationException("Cannot start the connection manager as agent provider is not in the Idle state.");
            }

            started=true;

            // The handler is subscribed before the first connection attempt, so a name change
            // during that attempt still leads to a teardown and a rescheduled reconnect.
            agentStateProvider.LogOnNameChanged+=OnLogOnNameChanged;

            Reconnect();
        }

        public void Dispose()
        {
            // The scheduler is disposed first, whether or not Start ran, so no reconnect can be
            // scheduled during the cleanup below.
            reconnectTaskQueueTaskScheduler.Dispose();

            // Only unsubscribe and clean up resources if the started flag has been set by the caller.
            // This prevents exceptions if Dispose is called before calling Start.
            if(started)
            {
                agentStateProvider.LogOnNameChanged-=OnLogOnNameChanged;

                SetAsIdleAndCleanUpExistingConnector();
            }
        }

        public void Reconnect()
        {
            // This guard turns a second Reconnect into a logged no-op while a connection is in
            // progress or active; cleanup always returns the state to Idle first.
            if(agentStateProvider.State!=AgentState.Idle)
            {
                Logger.Warn($"Call to reconnect agent '{agentStateProvider.AgentId}' made in non-idle state: '{agentStateProvider.State}'.");
                return;
            }

            Logger.Info($"Reconnecting agent '{agentStateProvider.AgentId}' by setting state to {AgentState.Activating}, creating new connector and logging on with trusted user ID '{agentStateProvider.LogOnName}'.");

            try
            {
                // If creating the connector throws one of the three exceptions caught below, the
                // state stays Idle and nothing is scheduled, so no further attempt follows unless
                // something else triggers a reconnect.
                SetUpNewConnector();
            }
            catch(NotSupportedException nse)
            {
                Logger.Warn($"Reconnecting agent '{agentStateProvider.AgentId}' is not supported. See inner exception for details.",nse);
                return;
            }
            catch(ArgumentException ae)
            {
                Logger.Warn($"Reconnecting agent '{agentStateProvider.AgentId}' failed because of an invalid argument. See inner exception for details.",ae);
                return;
            }
            catch(InvalidOperationException ioe)
            {
                Logger.Warn($"Reconnecting agent '{agentStateProvider.AgentId}' failed because of an invalid operation. See inner exception for details.",ioe);
                return;
            }

            // Activating is set only after Connector and ChatEventRouter exist, so a handler that
            // reacts to this state finds a usable connector, and it is set before LogOn is sent.
            agentStateProvider.State=AgentState.Activating;

            // The identity carries one claim, the current log-on name as the agent ID, so a
            // changed log-on name only takes effect on the next Reconnect.
            var identity=new ClaimsIdentity(
                    EnumerableUtilities.ToEnumerable(new Claim(Collaboration.Connectors.ClaimTypes.AgentId,agentStateProvider.LogOnName)),
                    "CaldaVex");

            // The result of the log-on is not returned here; it comes back through the router's
            // log-on success or error events.
            Connector.LogOn(
                identity,
                Compatibility.Model.Contacts.PresenceState.Available,
                false,
                null);
        }

        private void SetAsIdleAndCleanUpExistingConnector()
        {
            // An agent that is not Idle passes through Deactivating before Idle, so observers see
            // both transitions; an agent already Idle goes straight to the final Idle assignment.
            if(agentStateProvider.State!=AgentState.Idle)
            {
                agentStateProvider.State=AgentState.Deactivating;
            }

            // The handlers are removed before the router is dropped, so a late event from the old
            // connection cannot trigger a second teardown or mark the agent Active.
            if(ChatEventRouter!=null)
            {
                ChatEventRouter.LogOnSuccessEventReceived-=OnLogOnSuccessEventReceived;
                ChatEventRouter.ErrorEventReceived-=OnErrorEventReceived;

                ChatEventRouter=null;
            }

            if(Connector!=null)
            {
                Connector.Dispose();
                Connector=null;
            }

            agentStateProvider.State=AgentState.Idle;
        }

        private void SetUpNewConnector()
        {
            // The null argument and the always-compliant license policy go unchanged to the
            // factory, and only the connector is taken from its result.
            var createResult=throttlingLegacyConnectorFactory.CreateThrottledConnector<object>(
                ApplicationType.Agent,
                agentStateProvider.SupportedModalities,
                SupportedPreferences.None,
                ClientDeviceType.Web,
                "agent",
                null,
                AlwaysCompliantGlobalLicenseEnforcementPolicy.Instance);

            Connector=createResult.Connector;

            // Chat events from the connector reach this class only through this router, and it is
            // tied to the shared scheduled task queue.
            ChatEventRouter=new TaskSchedulingChatEventRouter(Connector,scheduledTaskQueue);

            ChatEventRouter.LogOnSuccessEventReceived+=OnLogOnSuccessEventReceived;
            ChatEventRouter.ErrorEventReceived+=OnErrorEventReceived;
        }

        private void HandleDisconnection()
        {
            SetAsIdleAndCleanUpExistingConnector();

            Logger.Verbose($"Scheduling reconnection of agent '{agentStateProvider.AgentId}'.");

            // The cleanup has already set the state to Idle, which the guard in Reconnect requires
            // when the scheduled task runs.
            reconnectTaskQueueTaskScheduler.Schedule();
        }
        
        private void OnErrorEventReceived(object sender,ChatEventEventArgs<ErrorEvent> chatEventEventArgs)
        {
            var errorEvent=chatEventEventArgs.ChatEvent;

            // Error kinds are matched by ordinal comparison with the enum member names, and any
            // other error is ignored, leaving the state as it is.
            if(string.Equals(errorEvent.Error,ErrorType.LogOnFailed.ToString(),StringComparison.Ordinal))
            {
                Logger.Info($"Setting state of agent '{agentStateProvider.AgentId}' to {AgentState.Idle} as log on failed: '{errorEvent.Description}'.");

                HandleDisconnection();
            }
            else if(string.Equals(errorEvent.Error,ErrorType.Disconnected.ToString(),StringComparison.Ordinal))
            {
                Logger.Info($"Setting state of agent '{agentStateProvider.AgentId}' to {AgentState.Idle} as a disconnected error has been received from the connector: '{errorEvent.Description}'.");

                HandleDisconnection();
            }
        }

        /// <summary>
        /// The name change is handled like a disconnection, so the agent logs on again with the new
        /// name through the scheduler rather than at once.
        /// </summary>
        private void OnLogOnNameChanged(object sender,LogOnNameChangedEventArgs logOnNameChangedEventArgs)
        {
            Logger.Verbose($"Handling change of log on name for agent '{agentStateProvider.AgentId}' to '{agentStateProvider.LogOnName}' by disconnecting connector and scheduling reconnection.");

            HandleDisconnection();
        }

        private void OnLogOnSuccessEventReceived(object sender,ChatEventEventArgs<LogOnSuccessEvent> chatEventEventArgs)
        {
            var logOnSuccessEvent=chatEventEventArgs.ChatEvent;

            // Reset the scheduling policy so that in future if the agent gets disconnected it reconnects in a consistent manner.
            reconnectSchedulingPolicy.Reset();

            // Set the chat system user ID of the agent provider.
            agentStateProvider.ChatSystemUserId=logOnSuccessEvent.LoggedInUserId;

            Logger.Info($"Agent '{agentStateProvider.AgentId}' is now active as log on success event has been received with chat system ID '{agentStateProvider.ChatSystemUserId}'.");

            // These keys are read without a presence check. For history, "true" turns on both room
            // and user history, "group" turns on only room history, "private" turns on only user
            // history, and any other value turns off both.
            var rawCapabilities=logOnSuccessEvent.Capabilities;
            channelService.ChatConnectionChatRoomPrefix=rawCapabilities["convention.id.groupprefix"];
            channelService.ChatConnectionUserPrefix=rawCapabilities["convention.id.contactprefix"];

            var chatHistorySupported=
                rawCapabilities["history.enabled"].Equals(
                    "true",
                    StringComparison.Ordinal);
            channelService.ChatRoomHistoryEnabled=
                rawCapabilities["history.enabled"].Equals(
                    "group",
                    StringComparison.Ordinal)
                || chatHistorySupported;
            channelService.UserHistoryEnabled=
                rawCapabilities["history.enabled"].Equals(
                    "private",
                    StringComparison.Ordinal)
                || chatHistorySupported;

            // We are now active so ready to participate in chats.
            agentStateProvider.State=AgentState.Active;
        }
    }
}
