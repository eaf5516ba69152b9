/*
 * Turns an uploaded file part into an RTF download link part. The file name and size are carried
 * over, and the file's ID is replaced by an RTF token that the injected converter produces.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    public sealed class UploadedFileMessagePartToRtfDownloadLinkMessagePartConverter : AbstractMessagePartConverter<UploadedFileMessagePart, IRtfMessagePart>
    {
        /// <summary>
        /// Maps file IDs to the token form used in RTF download links.
        /// </summary>
        private readonly IRtfFileIdConverter rtfFileIdConverter;

        public UploadedFileMessagePartToRtfDownloadLinkMessagePartConverter(IRtfFileIdConverter rtfFileIdConverter)
        {
            AssertionHelper.NotNull(rtfFileIdConverter, nameof(rtfFileIdConverter));
            this.rtfFileIdConverter = rtfFileIdConverter;
        }

        protected override void Convert(UploadedFileMessagePart messagePart, IMessagePartAccumulator<IRtfMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // The RTF part carries this token instead of the file ID, so the ID itself is not
            // passed on in the output part.
            string rtfToken = this.rtfFileIdConverter.GetRtfToken(messagePart.FileId);

            // The arguments are passed in this order: file name, size in bytes, then token.
            messagePartAccumulator.Add(new RtfDownloadLinkMessagePart(messagePart.FileName, messagePart.FileSizeBytes, rtfToken));
        }
    }
}
