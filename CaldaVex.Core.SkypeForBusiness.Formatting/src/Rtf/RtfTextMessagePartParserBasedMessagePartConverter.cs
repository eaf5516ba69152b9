namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// As all RTF messages are taken through a conversion chain
    /// that works with message parts it is necessary to convert
    /// RTF message part into message part. A converter can provide
    /// the base for this conversion chain to work.
    /// 
    /// To keep the normalization logic outside of the RTF formatting
    /// chain we wrap the normalisation in this converter whose
    /// responsibility is handling this translation between the 
    /// two conversion chains.
    /// 
    /// If a better way to dealing with the normalisation logic for 
    /// RTF messages becomes available it will predominately have to
    /// replace this type.
    /// </summary>
    public sealed class RtfTextMessagePartParserBasedMessagePartConverter : AbstractRtfMessagePartConverter<RtfTextMessagePart, IMessagePart>
    {
        private readonly IMessagePartParser messagePartParser;

        public RtfTextMessagePartParserBasedMessagePartConverter(IMessagePartParser messagePartParser)
        {
            AssertionHelper.NotNull(messagePartParser, nameof(messagePartParser));
            this.messagePartParser = messagePartParser;
        }

        /// <summary>
        /// The text is run through the plain-text parser, which can split one RTF part into several
        /// message parts. All of them are added in the parser's order.
        /// </summary>
        protected override void DoConvert(RtfTextMessagePart messagePart, IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));
            
            foreach (IMessagePart parsedMessagePart in this.messagePartParser.Parse(new PlainTextMessagePart(messagePart.Text)))
            {
                messagePartAccumulator.Add(parsedMessagePart);
            }
        }
    }
}
