/*
 * Turns collaboration message content into an HTML string by supplying the two hooks the base
 * formatter needs: the parts to convert, taken from the body of a MessageContent, and a builder,
 * taken from the injected factory. The base class receives the part converters that map each
 * IMessagePart to an XNode, and the builder takes those XNode parts and yields the string result.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    /// <summary>
    ///     An implementation of <see cref="IMessageFormatter{TInMessage,TOutMessage}"/> supporting Skype for Business conversions.
    /// </summary>
    public sealed class CollaborationToHtmlMessageFormatter
        : AbstractMessageFormatter<IMessageContent, IMessagePart, string, XNode>
    {
        private readonly IHtmlStringMessageBuilderFactory messageBuilderFactory;

        public CollaborationToHtmlMessageFormatter(IEnumerable<IMessagePartConverter<IMessagePart, XNode>> messagePartConverters,
                                                   IHtmlStringMessageBuilderFactory messageBuilderFactory)
            : base(messagePartConverters)
        {
            AssertionHelper.NotNull(messageBuilderFactory, "messageBuilderFactory");

            this.messageBuilderFactory = messageBuilderFactory;
        }

        /// <summary>
        /// Only MessageContent is accepted here; any other IMessageContent implementation raises
        /// ArgumentException naming its runtime type.
        /// </summary>
        protected override IEnumerable<IMessagePart> GetMessageParts(IMessageContent message)
        {
            AssertionHelper.NotNull(message, "message");

            MessageContent instantMessage = message as MessageContent;
            if (instantMessage != null)
            {
                return instantMessage.Body;
            }

            throw new ArgumentException("Could not get message parts for unrecognized message type '" + message.GetType().FullName + "'.", "message");
        }

        protected override IMessageBuilder<XNode, string> CreateBuilder(IMessageContent message)
        {
            AssertionHelper.NotNull(message, "message");

            // Unlike GetMessageParts, this method does not reject an unrecognized content type;
            // such content simply gets a non-alert builder.
            bool isAlert = false;

            MessageContent instantMessage = message as MessageContent;
            if (instantMessage != null)
            {
                isAlert = instantMessage.IsAlert;
            }

            return messageBuilderFactory.Create(isAlert);
        }
    }
}
