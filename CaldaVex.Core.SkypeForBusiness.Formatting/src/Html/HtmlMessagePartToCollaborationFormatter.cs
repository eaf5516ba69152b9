using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Collections.Generic;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    /// <summary>
    ///     An <see cref="IEnumerableMessagePartFormatter{TInMessage,TInMessagePart,TOutMessage,TOutMessagePart}"/> that converts
    ///     <see cref="IHtmlMessagePart"/>s into <see cref="IMessagePart"/>s using a set of supplied
    ///     <see cref="IMessagePartConverter{TOutMessagePart}"/> implementations.
    /// </summary>
    public sealed class HtmlMessagePartToCollaborationFormatter : AbstractEnumerableMessagePartFormatter<IEnumerable<IHtmlMessagePart>, IHtmlMessagePart, IEnumerable<IMessagePart>, IMessagePart>
    {
        /// <summary>
        /// Each call creates its own MessagePartBuilderFactory, so only the part converters can be
        /// supplied from outside.
        /// </summary>
        public HtmlMessagePartToCollaborationFormatter(IEnumerable<IMessagePartConverter<IHtmlMessagePart, IMessagePart>> messagePartConverters)
            : base(messagePartConverters, new MessagePartBuilderFactory())
        {
        }
    }
}
