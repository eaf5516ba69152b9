/*
 * Pairs a request id with the id of the chat it concerns, in an immutable object whose two values
 * are checked at construction and then only read.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    /// <summary />
    internal sealed class IncomingChatRequestState
    {
        /// <summary />
        public IncomingChatRequestState(IRequestId requestId, string chatId)
        {
            // Both values are checked before either is stored.
            AssertionHelper.NotNull(requestId, "requestId");
            AssertionHelper.NotNull(chatId, "chatId");

            this.RequestId = requestId;
            this.ChatId = chatId;
        }

        /// <summary />
        public IRequestId RequestId { get; }

        /// <summary />
        public string ChatId { get; }
    }
}
