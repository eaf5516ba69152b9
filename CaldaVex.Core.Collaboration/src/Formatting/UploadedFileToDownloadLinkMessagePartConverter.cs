using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Provides the ability to convert instances of <see cref="UploadedFileMessagePart"/> to
    /// instances of <see cref="DownloadLinkMessagePart"/>.
    /// </summary>
    public sealed class UploadedFileToDownloadLinkMessagePartConverter :
        AbstractMessagePartConverter<UploadedFileMessagePart, IMessagePart>
    {
        private readonly IFileSizeDescriptionGenerator fileSizeDescriptionGenerator;

        /// <summary>
        /// Initializes a new <see cref="UploadedFileToDownloadLinkMessagePartConverter"/> instance
        /// using the specified <see cref="IFileSizeDescriptionGenerator"/>.
        /// </summary>
        /// <param name="fileSizeDescriptionGenerator">The
        /// <see cref="IFileSizeDescriptionGenerator"/> instance to use when generating link file size
        /// descriptions.</param>
        public UploadedFileToDownloadLinkMessagePartConverter(
            IFileSizeDescriptionGenerator fileSizeDescriptionGenerator)
        {
            this.fileSizeDescriptionGenerator = fileSizeDescriptionGenerator;
        }

        /// <summary>
        /// Converts the specified <paramref name="messagePart"/> and stores
        /// the results using the specified <paramref name="messagePartAccumulator"/>.
        /// </summary>
        /// <param name="messagePart">The message part to convert.</param>
        /// <param name="messagePartAccumulator">The <see cref="IMessagePartAccumulator{T}"/>
        /// to which the converted message part(s) should be added.</param>
        protected override void Convert(UploadedFileMessagePart messagePart,
            IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            // Both arguments are checked before anything is added, so a failed call leaves the
            // accumulator unchanged.
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // Each uploaded file part becomes exactly one download link part. File id and name are
            // copied across, and the byte count becomes text through the injected generator; with
            // FileSizeDescriptionGenerator, 1500 bytes gives "2K" and 500 bytes gives "< 1K".
            DownloadLinkMessagePart downloadLinkMessagePart = new DownloadLinkMessagePart(
                messagePart.FileId, messagePart.FileName,
                fileSizeDescriptionGenerator.GenerateFileSizeDescription(messagePart.FileSizeBytes));
            messagePartAccumulator.Add(downloadLinkMessagePart);
        }
    }
}
