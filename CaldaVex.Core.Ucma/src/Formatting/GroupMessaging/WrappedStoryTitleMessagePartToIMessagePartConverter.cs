/*
 * Consumes a story title part and emits nothing, because the title is read directly from the first
 * raw part when the message content is built.
 */
namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

    internal sealed class WrappedStoryTitleMessagePartToIMessagePartConverter : AbstractWrappedMessagePartConverter<WrappedStoryTitleMessagePart, IMessagePart>
    {
        /// <summary>
        /// Only the arguments are checked, so a story title never appears among the formatted
        /// parts.
        /// </summary>
        protected override void Convert(WrappedStoryTitleMessagePart messagePart, IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));
        }
    }
}
