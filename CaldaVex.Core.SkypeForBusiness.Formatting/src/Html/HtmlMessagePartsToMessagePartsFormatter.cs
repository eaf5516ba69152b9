using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Collections.Generic;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    /// <summary>
    ///     A <see cref="IMessageFormatter{TInMessage,TOutMessage}"/> that converts a sequence of
    ///     <see cref="IHtmlMessagePart"/> instances into a sequence of <see cref="IMessagePart"/> instances.
    /// </summary>
    public sealed class HtmlMessagePartsToMessagePartsFormatter : AbstractEnumerableMessagePartFormatter<IEnumerable<IHtmlMessagePart>, IHtmlMessagePart, IEnumerable<IMessagePart>, IMessagePart>
    {
        /// <summary>
        /// Each call creates its own MessagePartBuilderFactory, so only the part converters can be
        /// supplied from outside.
        /// </summary>
        public HtmlMessagePartsToMessagePartsFormatter(IEnumerable<IMessagePartConverter<IHtmlMessagePart, IMessagePart>> messagePartConverters)
            : base(messagePartConverters, new MessagePartBuilderFactory())
        {
        }
    }
}
