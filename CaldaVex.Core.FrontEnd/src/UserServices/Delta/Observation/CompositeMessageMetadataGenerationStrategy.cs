using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    /// <summary>
    /// Joins the metadata of several strategies, in the order the strategies are given. With no
    /// strategies a notification carries no metadata.
    /// </summary>
    internal sealed class CompositeMessageMetadataGenerationStrategy : IMessageMetadataGenerationStrategy
    {
        private readonly IList<IMessageMetadataGenerationStrategy> strategies;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeMessageMetadataGenerationStrategy"/> class.
        /// </summary>
        /// <param name="strategies">The strategies to join.</param>
        public CompositeMessageMetadataGenerationStrategy(IEnumerable<IMessageMetadataGenerationStrategy> strategies)
        {
            AssertionHelper.NotNull(strategies, "strategies");

            this.strategies = strategies.ToList();
        }

        /// <inheritdoc />
        public IEnumerable<IUnreadMessageMetadata> GetChatStateMessageMetadata(IMessageContent messageContent, string chatId)
        {
            return this.strategies.SelectMany(strategy => strategy.GetChatStateMessageMetadata(messageContent, chatId)).ToList();
        }

        /// <inheritdoc />
        public IEnumerable<IUnreadMessageMetadata> GetUnreadCountMessageMetadata(IMessage message, string chatId)
        {
            return this.strategies.SelectMany(strategy => strategy.GetUnreadCountMessageMetadata(message, chatId)).ToList();
        }
    }
}
