/*
 * Converts a user link into an outbound hyperlink that opens a private chat with that user. The
 * user ID and display name are sanitized separately, and the link is skipped if either ends up
 * empty. The link target is the URI that ChatIdHelper builds from the sanitized ID with
 * ChatType.Private.
 */
namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

    internal sealed class UserLinkMessagePartToWrappedOutboundHyperLinkMessagePartConverter : AbstractMessagePartConverter<UserLinkMessagePart, IWrappedOutboundMessagePart>
    {
        private readonly ISanitizationStrategy sanitizationStrategy;

        public UserLinkMessagePartToWrappedOutboundHyperLinkMessagePartConverter(ISanitizationStrategy sanitizationStrategy)
        {
            AssertionHelper.NotNull(sanitizationStrategy, nameof(sanitizationStrategy));
            this.sanitizationStrategy = sanitizationStrategy;
        }

        protected override void Convert(UserLinkMessagePart messagePart, IMessagePartAccumulator<IWrappedOutboundMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // The ID is sanitized before the URI is built, so characters stripped here never reach
            // ChatIdHelper.
            var sanitizedUserId      = this.sanitizationStrategy.Sanitize(messagePart.UserId);
            var sanitizedDisplayName = this.sanitizationStrategy.Sanitize(messagePart.DisplayName);

            // An empty result from either value drops the part, because a hyperlink needs both
            // visible text and a target.
            if (string.IsNullOrEmpty(sanitizedUserId) || string.IsNullOrEmpty(sanitizedDisplayName))
            {
                return;
            }

            var uri = ChatIdHelper.CreateNormalizedUri(sanitizedUserId, ChatType.Private);
            // The sanitized display name becomes the link text, and the user ID appears only
            // inside the URI.
            messagePartAccumulator.Add(new WrappedOutboundHyperLinkMessagePart(sanitizedDisplayName, uri));
        }
    }
}
