using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Throttling;
using CaldaVex.Core.FrontEnd.Agent;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
using Xunit;

namespace CaldaVex.Core.Tests.FrontEnd
{
    /// <summary>
    /// An agent's channels and throttle policies before, during and after a connection.
    /// </summary>
    public class AgentTests
    {
        private readonly List<string> log = new List<string>();
        private readonly Dictionary<string, Func<object[], object>> handlers = new Dictionary<string, Func<object[], object>>();

        private static MaxConcurrentOperationsThrottlePolicy CreatePolicy() =>
            new MaxConcurrentOperationsThrottlePolicy(new ConcurrentOperationsCounter()) { Enabled = true, MaxConcurrentOperations = 1 };

        [Fact]
        public void AProvisionedChannelIsNotActiveBeforeTheAgentIsActivated()
        {
            var channel = new Uri("sip:room@example.test");
            var manager = new AgentChannelManager(
                AutoDouble.Create<IChannelService>(log, handlers),
                new[] { channel },
                AutoDouble.Create<IAgentStateProvider>(log, handlers),
                AutoDouble.Create<IAgentConnectionManager>(log, handlers),
                AutoDouble.Create<IBufferedEventQueue>(log, handlers));

            Assert.False(manager.HasActiveChannel(channel));
            Assert.Empty(manager.ActiveChannels);
        }

        [Fact]
        public void SettingTheSamePolicyAgainKeepsItUsable()
        {
            var policy = CreatePolicy();
            var manager = new AgentThrottleManager(
                AutoDouble.Create<IAgentConnectionManager>(log, handlers),
                AutoDouble.Create<IAgentStateProvider>(log, handlers));

            manager.FileUploadThrottlePolicy = policy;
            manager.FileUploadThrottlePolicy = policy;

            Assert.False(policy.TryBeginOperation().IsRejected);
        }

        [Fact]
        public void PoliciesOutliveADisposedConnectorForTheNextConnection()
        {
            var policy = CreatePolicy();
            var connector = new ThrottlingConnector(AutoDouble.Create<IConnector>(log, handlers), new DockTraverser(), new DefaultAsyncOperationBuffer())
            {
                UntargetedMessagePolicy = policy
            };

            connector.Dispose();

            Assert.False(policy.TryBeginOperation().IsRejected);
        }
    }
}
