/*
 * Turns a sequence of wrapped parts into generic message parts using the injected converters.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class WrappedMessagePartsToMessagePartsFormatter : AbstractEnumerableMessagePartFormatter<IEnumerable<IWrappedMessagePart>, IWrappedMessagePart, IEnumerable<IMessagePart>, IMessagePart>
    {
        /// <summary>
        /// A new MessagePartBuilderFactory is created for each formatter and handed to the base
        /// class with the converters.
        /// </summary>
        public WrappedMessagePartsToMessagePartsFormatter(IEnumerable<IMessagePartConverter<IWrappedMessagePart, IMessagePart>> messagePartConverters) : base(messagePartConverters, new MessagePartBuilderFactory())
        {
        }
    }
}
