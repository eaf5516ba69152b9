using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Tests.FrontEnd;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.Conversations;
using CaldaVex.Core.Ucma.Conversations.Multiparty;
using CaldaVex.Core.Ucma.Conversations.Private;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// The multiparty conversation manager over doubles of the conversations its factory builds.
    /// </summary>
    public class MultipartyConversationManagerTests
    {
        [Fact]
        public async Task AChatWhoseCreationFailedCanBeCreatedAgainUnderTheSameId()
        {
            var log = new List<string>();
            int creations = 0;
            var handlers = new Dictionary<string, Func<object[], object>>
            {
                ["get_MultipartyConversationId"] = args => "ucma-multiparty:team",
                ["CreateAsync"] = args => ++creations == 1 ? Task.FromException(new InvalidOperationException("establishing failed")) : Task.CompletedTask
            };
            handlers["CreateMultipartyConversation"] = args =>
            {
                // Each conversation equals only itself, as the real ones do.
                IMultipartyConversation conversation = null;
                var own = new Dictionary<string, Func<object[], object>>(handlers) { ["Equals"] = other => ReferenceEquals(other[0], conversation) };
                return conversation = AutoDouble.Create<IMultipartyConversation>(log, own);
            };
            var manager = new MultipartyConversationManager(AutoDouble.Create<IMultipartyConversationFactory>(log, handlers), null,
                AutoDouble.Create<IMessageLengthLimitManager>(log), AutoDouble.Create<IEndpointResolver<IWrappedLocalEndpoint>>(log), AutoDouble.Create<IUniqueIdProvider>(log),
                AutoDouble.Create<IPrivateConversationAggregateManager>(log), AutoDouble.Create<ICallIdProvider>(log), false);

            await Assert.ThrowsAsync<InvalidOperationException>(() => manager.CreateMultipartyChatAsync("ucma-multiparty:team", new string[0], "plan"));
            var result = await manager.CreateMultipartyChatAsync("ucma-multiparty:team", new string[0], "plan");

            Assert.Equal("ucma-multiparty:team", result.ChatId);
        }
    }
}
