using System;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A conversion of <see cref="UploadedFileMessagePart"/> to <see cref="string"/>.
    /// </summary>
    internal sealed class UploadedFileMessagePartToDisplayTextConverter : AbstractMessagePartConverter<UploadedFileMessagePart, string>
    {        
        /// <summary>
        /// Converts the specified uploaded file message part and yields display text based on the filename of the
        /// uploaded file.
        /// </summary>
        /// <param name="messagePart">The message part to convert.</param>
        /// <param name="messagePartAccumulator">The message part converter to hold the converted file part.</param>
        protected override void Convert(UploadedFileMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            // Only the file name is shown; unlike downloadable file links, no size is added.
            messagePartAccumulator.Add(messagePart.FileName);
        }
    }
}
