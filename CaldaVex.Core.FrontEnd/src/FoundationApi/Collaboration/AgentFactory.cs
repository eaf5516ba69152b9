using System;
using CaldaVex.Core.Collaboration;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.FrontEnd.Agent;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;
using CaldaVex.Core.FrontEnd.FoundationApi.Model;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Collaboration
{
    /// <summary>
    /// An agent factory which uses <see cref="AgentConfiguration" />.
    /// </summary>
    public sealed class AgentFactory : IAgentFactory
    {
        /// <summary>
        /// Reconnect back-off, in seconds: the delay starts at 1 and steps by 3, capped at 30, with
        /// a deviation range of 10. The deviation is random, so agents that drop together do not
        /// all reconnect at once.
        /// </summary>
        private const int MaxReconnectDelaySeconds = 30;
        private const int ReconnectDeviationRangeSeconds = 10;
        private const int InitialReconnectDelaySeconds = 1;
        private const int StepReconnectDelaySeconds = 3;
        
        private readonly IThrottlingLegacyConnectorFactory legacyConnectorFactory;
        private readonly TimeSpan eventBufferTimeOut;
        private readonly ISchedulerService schedulerService;
        /// <summary>
        /// One Random is shared by all agents built here, as its seed is time-based, so instances
        /// made at nearly the same moment could give the same sequence.
        /// </summary>
        private readonly Random random;
        private readonly bool swallowUnhandledExceptions;
        private readonly SupportedModalities supportedModalities;
        private readonly IChannelService channelService;

        /// <summary>Creates a new instance of the <see cref="AgentFactory"/> class.</summary>
        /// <param name="legacyConnectorFactory">The legacy connector factory to pass to connection managers.</param>
        /// <param name="eventBufferTimeOut">The time that events should be buffered for by any created agent until a re-connect event is raised. If a connection is not re-established in this amount of time, the events will be lost.</param>
        /// <param name="schedulerService">The scheduler service to use for scheduling operations.</param>
        /// <param name="swallowUnhandledExceptions">True to swallow exceptions on the task queue and log them, False to allow them to crash the CLR.</param>
        /// <param name="supportedModalities">The supported modalities of this channel.</param>
        /// <param name="channelService">The <see cref="IChannelService"/> to use.</param>
        /// <exception cref="System.ArgumentException">There are no supported modalities.</exception>
        public AgentFactory(IThrottlingLegacyConnectorFactory legacyConnectorFactory, TimeSpan eventBufferTimeOut, ISchedulerService schedulerService, bool swallowUnhandledExceptions, SupportedModalities supportedModalities, IChannelService channelService)
        {
            // Fails fast with an ArgumentException when no modalities are supported, before any
            // field is set.
            AgentAssertionHelper.ValidModalities(supportedModalities);
            this.legacyConnectorFactory = legacyConnectorFactory;
            this.eventBufferTimeOut = eventBufferTimeOut;
            this.schedulerService = schedulerService;
            this.swallowUnhandledExceptions = swallowUnhandledExceptions;
            this.supportedModalities = supportedModalities;
            this.channelService = channelService;
            random = new Random();
        }

        public IThrottleableAgent CreateAgent(AgentConfiguration agentConfiguration, TimeSpan defaultOperationTimeout, TimeSpan getEventsOperationTimeout, TimeSpan logOnTimeout)
        {
            // Every call builds its own queue, policy, task queue and managers, so agents never
            // share connection state.
            var eventQueue = new TimeLimitedBufferedEventQueue(eventBufferTimeOut);
            var schedulingPolicy = new RetardingSchedulingPolicy(TimeSpan.FromSeconds(InitialReconnectDelaySeconds), TimeSpan.FromSeconds(StepReconnectDelaySeconds), random)
            {
                MaxTimeout = TimeSpan.FromSeconds(MaxReconnectDelaySeconds),
                DeviationRange = TimeSpan.FromSeconds(ReconnectDeviationRangeSeconds)
            };
            // With swallowing on, task exceptions are logged and the queue carries on; with it
            // off, they crash the process.
            var taskQueue = new ScheduledTaskQueue(new SynchronousScheduledTaskQueuePolicy(swallowUnhandledExceptions, (exception, task) => Logger.Error("An unhandled exception has occurred on an agent task queue while running task '{0}'. See the exception for details.", exception, task)));
            var taskScheduler = new TaskQueueTaskScheduler(new SchedulerServiceScheduledTaskTimer(schedulingPolicy, schedulerService), taskQueue);
            var stateProvider = new AgentStateProvider(agentConfiguration.Id, agentConfiguration.LogOnName, agentConfiguration.MetaData, supportedModalities);
            // The connection manager and the task scheduler take the same scheduling policy, so
            // the reconnect timing set above drives both.
            var connectionManager = new AgentConnectionManager(channelService, stateProvider, legacyConnectorFactory, taskQueue, taskScheduler, schedulingPolicy);
            var throttleManager = new AgentThrottleManager(connectionManager, stateProvider);
            var channelManager = new AgentChannelManager(channelService, agentConfiguration.Channels, stateProvider, connectionManager, eventQueue);
            return new Agent.Agent(channelService, stateProvider, channelManager, connectionManager, throttleManager, eventQueue, new MessageTrimmer(), defaultOperationTimeout, getEventsOperationTimeout, logOnTimeout, taskQueue);
        }
    }
}
