using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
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

        [Fact]
        public void AnEventAddedWhileAReaderHoldsTheQueueTakesItsIdOnlyWhenItEntersTheQueue()
        {
            var reading = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var queue = new BufferedEventQueue();
            queue.SafeAdd(new HeldEvent(reading, release));
            var read = Task.Run(() => queue.SafeGetAll(new EventFilter()));
            reading.Wait();
            var late = new MetaDataEvent();

            var add = Task.Run(() => queue.SafeAdd(late));

            // An ID taken while the event waits could be passed by a later add that a poller sees first.
            Assert.False(SpinWait.SpinUntil(() => late.EventId != 0, 500));
            release.Set();
            Task.WaitAll(read, add);
            Assert.Equal(2, late.EventId);
        }

        /// <summary>
        /// An event whose check holds the reader inside the queue until it is released.
        /// </summary>
        private sealed class HeldEvent : MetaDataEvent
        {
            private readonly ManualResetEventSlim reading;
            private readonly ManualResetEventSlim release;

            public HeldEvent(ManualResetEventSlim reading, ManualResetEventSlim release)
            {
                this.reading = reading;
                this.release = release;
            }

            public override bool Check(IEventPredicate eventPredicate)
            {
                reading.Set();
                release.Wait();
                return true;
            }
        }
    }
}
