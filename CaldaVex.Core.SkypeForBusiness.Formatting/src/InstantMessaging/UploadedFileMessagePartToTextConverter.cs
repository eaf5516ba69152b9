/*
 * Converts an uploaded-file part to plain text by emitting just its file name.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    /// <summary>
    ///     An <see cref="IMessagePartConverter{TOutMessagePart}"/> that converts <see cref="UploadedFileMessagePart"/>s
    ///     into <see cref="string"/>.
    /// </summary>
    public sealed class UploadedFileMessagePartToTextConverter : AbstractMessagePartConverter<UploadedFileMessagePart, string>
    {
        /// <summary>
        /// Exactly one string is added per part, and the file name is added as is, with no HTML
        /// encoding, unlike UserLinkMessagePartToTextConverter, which encodes its values.
        /// </summary>
        protected override void Convert(UploadedFileMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            messagePartAccumulator.Add(messagePart.FileName);
        }
    }
}
