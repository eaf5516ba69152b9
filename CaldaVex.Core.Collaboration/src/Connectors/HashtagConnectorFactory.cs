namespace CaldaVex.Core.Collaboration.Connectors
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Utilities;

    //// ReSharper disable once ClassNeverInstantiated.Global

    /// <summary>
    /// The hashtag connector factory creates connector decorators to support the hashtagging functionality.
    /// </summary>
    public sealed class HashtagConnectorFactory
    {
        /// <summary>
        /// Outbound text has its hashtag parts flattened to plain text. Inbound text is parsed so
        /// hashtags become hashtag parts.
        /// </summary>
        private readonly IMessageContentTransformer outboundMessageContentTransformer;
        private readonly IMessageTransformer inboundMessageTransformer;

        /// <summary>
        /// Creates a new instance or the <see cref="HashtagConnectorFactory"/>.
        /// </summary>
        public HashtagConnectorFactory()
        {
            // The transformers are built once per factory and shared by every connector it
            // creates, so they must tolerate use across connectors.
            this.outboundMessageContentTransformer = new ConditionalMessageContentTransformer(
                new HashtagMessagePartConverter().ToEnumerable());

            this.inboundMessageTransformer = new ConditionalMessageTransformer(
                new ParsingMessageContentTransformer(
                    new MatcherBasedMessagePartParser<string>(new HashtagMatcher(), new HashtagMatchProcessor())));
        }

        /// <summary>
        /// Creates a hashtag connector using the given connector as the internal connector.
        /// </summary>
        /// <param name="shimmableConnector">The internal connector to delegate operations to.</param>
        /// <returns>A hashtag connector.</returns>
        public IShimmableConnector CreateHashtagConnector(IShimmableConnector shimmableConnector)
        {
            return new MessageTransformingConnector(
                shimmableConnector,
                this.inboundMessageTransformer,
                this.outboundMessageContentTransformer);
        }
    }

    /// <summary>
    /// Emits the hashtag's own text as plain text, so the hashtag's wording survives the trip
    /// outbound.
    /// </summary>
    internal sealed class HashtagMessagePartConverter
        : AbstractMessagePartConverter<HashtagMessagePart, IMessagePart>
    {
        protected override void Convert(HashtagMessagePart messagePart, IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            messagePartAccumulator.Add(new PlainTextMessagePart(messagePart.Hashtag));
        }
    }
}
