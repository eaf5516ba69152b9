/*
 * Renders an uploaded file as one outbound plain-text line made of its upload token and a readable
 * size. Only files with a group conversation file ID are accepted, and any other ID type raises an
 * ArgumentException. The size description and the sanitized token are both worked out before the
 * empty check, and if either is empty the part is dropped and nothing is added to the accumulator.
 */
namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

    using System;

    internal sealed class UploadedFileMessagePartToWrappedOutboundPlainTextMessagePartConverter : AbstractMessagePartConverter<UploadedFileMessagePart, IWrappedOutboundMessagePart>
    {
        /// <summary>
        /// Placeholder {0} receives the sanitized upload token and {1} the size description. A
        /// token "abc" with the description "2 MB" gives "abc (2 MB)".
        /// </summary>
        private const string FileDownloadDisplayFormat = "{0} ({1})";
        private readonly ISanitizationStrategy sanitizationStrategy;
        private readonly IFileSizeDescriptionGenerator fileSizeDescriptionGenerator;

        public UploadedFileMessagePartToWrappedOutboundPlainTextMessagePartConverter(ISanitizationStrategy sanitizationStrategy, IFileSizeDescriptionGenerator fileSizeDescriptionGenerator)
        {
            AssertionHelper.NotNull(sanitizationStrategy, nameof(sanitizationStrategy));
            AssertionHelper.NotNull(fileSizeDescriptionGenerator, nameof(fileSizeDescriptionGenerator));

            this.sanitizationStrategy = sanitizationStrategy;
            this.fileSizeDescriptionGenerator = fileSizeDescriptionGenerator;
        }

        protected override void Convert(UploadedFileMessagePart messagePart, IMessagePartAccumulator<IWrappedOutboundMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // The pattern match both checks the ID type and binds groupConversationFileId, which
            // the sanitization step below needs for its FileUploadToken.
            if (messagePart.FileId is GroupConversationFileId groupConversationFileId == false)
            {
                throw new ArgumentException($"Unable to convert message part {messagePart} as the file ID type '{messagePart.FileId.GetType()}' was not recognised.");
            }

            // The size description comes from the raw byte count on the part; this class does no
            // rounding or unit choice itself.
            var fileSizeDescription = this.fileSizeDescriptionGenerator.GenerateFileSizeDescription(messagePart.FileSizeBytes);
            var sanitizedFileUploadtoken = this.sanitizationStrategy.Sanitize(groupConversationFileId.FileUploadToken);

            // Either value being empty drops the whole part silently, so a file with a valid token
            // but no size description is never shown.
            if (string.IsNullOrEmpty(sanitizedFileUploadtoken) || string.IsNullOrEmpty(fileSizeDescription))
            {
                return;
            }

            messagePartAccumulator.Add(new WrappedOutboundPlainTextMessagePart(string.Format(FileDownloadDisplayFormat, sanitizedFileUploadtoken, fileSizeDescription)));
        }
    }
}
