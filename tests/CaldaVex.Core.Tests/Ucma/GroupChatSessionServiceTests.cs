using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Tests.FrontEnd;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// The group chat session service over doubles of the local endpoint and the group chat endpoint it creates.
    /// </summary>
    public class GroupChatSessionServiceTests
    {
        [Fact]
        public async Task AGroupChatEndpointThatDropsAfterTheSessionIsEstablishedDisconnectsTheService()
        {
            var log = new List<string>();
            var pool = new Uri("sip:persistentchat@example.test");
            EventHandler<WrappedGroupChatEndpointStateChangedEventArgs> stateChanged = null;
            var endpoint = AutoDouble.Create<IWrappedGroupChatEndpoint>(log, new Dictionary<string, Func<object[], object>>
            {
                ["get_LookupServerAddress"] = args => pool,
                ["add_StateChanged"] = args => { stateChanged += (EventHandler<WrappedGroupChatEndpointStateChangedEventArgs>)args[0]; return null; }
            });
            var handlers = new Dictionary<string, Func<object[], object>>
            {
                ["CreateGroupChatEndpoint"] = args => endpoint,
                ["GetGroupChatEndpointAddressBundleAsync"] = args => Task.FromResult(new GroupChatEndpointAddressBundle(pool, new[] { pool }))
            };
            var service = new GroupChatSessionService<IWrappedGroupChatProducingLocalEndpoint<IWrappedGroupChatEndpoint>, IWrappedGroupChatEndpoint>(
                AutoDouble.Create<IGroupChatEndpointPublisher<IWrappedGroupChatEndpoint>>(log), AutoDouble.Create<IMultiGroupChatEndpointPublisher<IWrappedGroupChatEndpoint>>(log),
                AutoDouble.Create<IGroupChatEndpointAddressProvider>(log, handlers), AutoDouble.Create<IGroupChatEnabledPolicy>(log),
                new MaxLimitAsyncOperationBuffer(), AutoDouble.Create<ICounter>(log));
            var disconnected = new TaskCompletionSource<DisconnectedEventArgs>();
            service.Disconnected += (s, e) => disconnected.TrySetResult(e);
            await service.InitializeAsync(AutoDouble.Create<IWrappedGroupChatProducingLocalEndpoint<IWrappedGroupChatEndpoint>>(log, handlers));

            stateChanged?.Invoke(endpoint, new WrappedGroupChatEndpointStateChangedEventArgs(WrappedGroupChatEndpointState.Terminated));

            Assert.Same(disconnected.Task, await Task.WhenAny(disconnected.Task, Task.Delay(TimeSpan.FromSeconds(5))));
        }
    }
}
