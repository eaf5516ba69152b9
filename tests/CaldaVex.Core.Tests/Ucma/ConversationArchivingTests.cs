using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.EmailAddress;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;
using CaldaVex.Core.Tests.FrontEnd;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.Conversations;
using CaldaVex.Core.Ucma.Conversations.Archiving;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// The archive operations of private and multiparty conversations, over their state providers
    /// and stand-ins of the Exchange side.
    /// </summary>
    public class ConversationArchivingTests
    {
        private readonly PerformanceCounterBundle counters = new PerformanceCounterBundle();

        private static T Double<T>() => AutoDouble.Create<T>(new List<string>());

        private static IMessage Message(string text) =>
            new Message(new InstantMessageId(DateTimeOffset.UtcNow, 1, Guid.NewGuid().ToString(), 0), "sip:bob@example.test", new MessageContent(new IMessagePart[] { new PlainTextMessagePart(text) }, false), DateTimeOffset.UtcNow);

        private static IDependencyResolver<IEmailAddressResolutionResult> UnknownLocalUserEmail()
        {
            var resolver = new SimpleDependencyResolver<IEmailAddressResolutionResult>();
            resolver.PublishDependency(new FailedEmailAddressResolutionResult(EmailAddressResolutionFailureReason.NoEmailAddressMetadataFound));
            return resolver;
        }

        [Fact]
        public async Task PrivateMessagesStayToBeArchivedWhenTheLocalUserEmailIsUnknown()
        {
            var state = new PrivateConversationArchiverStateProvider("sip:bob@example.test", "sip:me@example.test", counters);
            state.AddMessage(Message("hello"));

            await new MaxLimitAsyncOperationBuffer().EnqueueAsync(new ArchivePrivateConversationAsyncOperation(state, UnknownLocalUserEmail(),
                Double<IConversationParticipantsInformationManager>(), Double<IExchangeServicesCoordinator>(), Double<IExtendedConversationFormatter>(),
                Double<IConversationFormatter>(), Double<IConversationFormatter>(), Double<IConversationIndexUtilities>(), Double<IOperationMonitor>(), counters));

            Assert.Single(state.GetMessages());
        }

        [Fact]
        public async Task MultipartyMessagesStayToBeArchivedWhenTheLocalUserEmailIsUnknown()
        {
            var state = new MultipartyConversationArchiverStateProvider("ucma-multiparty:team", "sip:me@example.test", counters);
            state.AddMessage(Message("hello"));

            await new MaxLimitAsyncOperationBuffer().EnqueueAsync(new ArchiveMultipartyConversationAsyncOperation(state, UnknownLocalUserEmail(),
                Double<IConversationParticipantsInformationManager>(), Double<IExchangeServicesCoordinator>(), Double<IExtendedConversationFormatter>(),
                Double<IConversationFormatter>(), Double<IConversationFormatter>(), Double<IConversationIndexUtilities>(), Double<IMultipartyConversationSubjectFormatter>(),
                Double<IOperationMonitor>(), counters));

            Assert.Single(state.FlushMessages().Messages);
        }

        [Fact]
        public void ParticipantAddedAgainWithANameIsArchivedUnderThatName()
        {
            var state = new MultipartyConversationArchiverStateProvider("ucma-multiparty:team", "sip:me@example.test", counters);

            state.AddRemoteParticipant("sip:bob@example.test", string.Empty);
            state.AddRemoteParticipant("sip:bob@example.test", "Bob");
            state.AddRemoteParticipant("sip:bob@example.test", null);

            Assert.Equal("Bob", state.GetRemoteParticipantDisplayName("sip:bob@example.test"));
        }
    }
}
