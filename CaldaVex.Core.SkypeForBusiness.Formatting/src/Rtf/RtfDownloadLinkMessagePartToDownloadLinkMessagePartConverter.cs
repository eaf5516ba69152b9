using System;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Converts <see cref="RtfDownloadLinkMessagePart"/> instances to <see cref="DownloadLinkMessagePart"/>
    /// instances.
    /// </summary>
    public sealed class RtfDownloadLinkMessagePartToDownloadLinkMessagePartConverter :
        AbstractRtfMessagePartConverter<RtfDownloadLinkMessagePart, IMessagePart>
    {
        /// <summary>
        /// The chat ID.
        /// </summary>
        private readonly string chatId;

        /// <summary>
        /// The file size description generator.
        /// </summary>
        private readonly IFileSizeDescriptionGenerator fileSizeDescriptionGenerator;

        /// <summary>
        /// The RTF file ID converter.
        /// </summary>
        private readonly IRtfFileIdConverter rtfFileIdConverter;

        /// <summary>
        /// Initializes a new <see cref="RtfDownloadLinkMessagePartToDownloadLinkMessagePartConverter"/>
        /// instance with the specified parameters.
        /// </summary>
        /// <param name="chatId">
        /// The chat ID to use.
        /// </param>
        /// <param name="fileSizeDescriptionGenerator">
        /// The file size description generator to use.
        /// </param>
        /// <param name="rtfFileIdConverter">
        /// The RTF file ID converter to use.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If any parameter is a null reference.
        /// </exception>
        public RtfDownloadLinkMessagePartToDownloadLinkMessagePartConverter(
            string chatId, IFileSizeDescriptionGenerator fileSizeDescriptionGenerator,
            IRtfFileIdConverter rtfFileIdConverter)
        {
            // All three dependencies are checked up front so that a bad setup fails when the
            // converter is built rather than on the first message.
            AssertionHelper.NotNull(chatId, "chatId");
            AssertionHelper.NotNull(fileSizeDescriptionGenerator, "fileSizeDescriptionGenerator");
            AssertionHelper.NotNull(rtfFileIdConverter, "rtfFileIdConverter");

            this.chatId = chatId;
            this.fileSizeDescriptionGenerator = fileSizeDescriptionGenerator;
            this.rtfFileIdConverter = rtfFileIdConverter;
        }

        /// <summary>
        /// Converts the specified <see cref="RtfDownloadLinkMessagePart"/> to a <see cref="DownloadLinkMessagePart"/>.
        /// </summary>
        /// <param name="messagePart">
        /// The <see cref="RtfDownloadLinkMessagePart"/> instance to convert.
        /// </param>
        /// <param name="messagePartAccumulator">
        /// The message part accumulator in which to accumulate the results.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If any parameter is a null reference.
        /// </exception>
        protected override void DoConvert(RtfDownloadLinkMessagePart messagePart,
            IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            // Validate parameters
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // Generate the file size description
            string fileSizeDescription =
                fileSizeDescriptionGenerator.GenerateFileSizeDescription(messagePart.FileSizeBytes);

            // Convert the file ID
            IFileId fileId = rtfFileIdConverter.GetFileId(chatId, messagePart.FileId, messagePart.FileName);

            // Accummulate the new message part
            messagePartAccumulator.Add(new DownloadLinkMessagePart(fileId, messagePart.FileName, fileSizeDescription));
        }
    }
}
