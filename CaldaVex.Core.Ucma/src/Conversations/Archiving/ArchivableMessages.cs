/*
 * Pairs the normal and missed messages taken from the buffer in one flush; both sequences are
 * required and stored as given.
 */
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal sealed class ArchivableMessages
    {
        public ArchivableMessages(IEnumerable<IMessage> messages, IEnumerable<IMessage> missedMessages)
        {
            AssertionHelper.NotNull(messages, "messages");
            AssertionHelper.NotNull(missedMessages, "missedMessages");
            Messages = messages;
            MissedMessages = missedMessages;
        }

        public IEnumerable<IMessage> Messages { get; }

        public IEnumerable<IMessage> MissedMessages { get; }
    }
}
