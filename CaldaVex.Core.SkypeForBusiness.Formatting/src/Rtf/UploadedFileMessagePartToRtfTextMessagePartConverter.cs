/*
 * Offers a text-only rendering of an uploaded file for RTF output. The file becomes an RTF text
 * part that holds only its name.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    public sealed class UploadedFileMessagePartToRtfTextMessagePartConverter : AbstractMessagePartConverter<UploadedFileMessagePart, IRtfMessagePart>
    {
        protected override void Convert(UploadedFileMessagePart messagePart, IMessagePartAccumulator<IRtfMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));
            
            // The file size and ID are dropped here, so this converter produces no download link.
            messagePartAccumulator.Add(new RtfTextMessagePart(messagePart.FileName));
        }
    }
}
