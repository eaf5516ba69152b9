using System;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// Generically defines a conversion of some <see cref="AbstractDownloadableFileLinkMessagePart"/> to <see cref="string"/>.
    /// </summary>
    internal abstract class AbstractDownloadableFileLinkMessagePartToDisplayTextConverter<TMessagePart> : AbstractMessagePartConverter<TMessagePart, string>
        where TMessagePart : AbstractDownloadableFileLinkMessagePart
    {
        /// <summary>
        /// Converts the specified downloadable file link message part and yields display text based on the filename of the
        /// downloadable file and it's file size.
        /// </summary>
        /// <remarks>
        /// The file size is expected to already be in a form that provides an appropriate unit of measure for the size i.e. MB, GB.
        /// </remarks>
        /// <param name="messagePart">The message part to convert.</param>
        /// <param name="messagePartAccumulator">The message part accumulator to hold the converted file link part.</param>
        protected override void Convert(TMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            // The accumulator is chained, so the three pieces join in order as name, a space, then
            // size, for example "report.pdf 2 MB".
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            messagePartAccumulator
                .Add(messagePart.FileName)
                .Add(" ")
                .Add(messagePart.FileSize);
        }
    }
}
