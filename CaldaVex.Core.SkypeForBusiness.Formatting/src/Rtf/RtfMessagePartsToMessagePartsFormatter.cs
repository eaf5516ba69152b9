/*
 * Turns a sequence of RTF message parts into generic message parts. The shared base formatter
 * walks the parts and hands each one to the supplied converters.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using System.Collections.Generic;
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;

    public sealed class RtfMessagePartsToMessagePartsFormatter : AbstractEnumerableMessagePartFormatter<IEnumerable<IRtfMessagePart>, IRtfMessagePart, IEnumerable<IMessagePart>, IMessagePart>
    {
        /// <summary>
        /// Each formatter instance gets its own new MessagePartBuilderFactory. Only the converters
        /// come from the caller.
        /// </summary>
        public RtfMessagePartsToMessagePartsFormatter(IEnumerable<IMessagePartConverter<IRtfMessagePart, IMessagePart>> messagePartConverters)
            : base(messagePartConverters, new MessagePartBuilderFactory())
        {
        }
    }
}
