/*
 * Turns a sequence of message parts into display text by giving the base formatter a fixed set of
 * per-part converters and a string message builder factory. MessageContentToDisplayTextFormatter
 * feeds it the Body of StoryContent or MessageContent.
 */
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A formatter of message parts to display message part text.
    /// </summary>
    internal sealed class MessagePartToDisplayTextFormatter : AbstractEnumerableMessagePartFormatter<IEnumerable<IMessagePart>, IMessagePart, string, string>
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the MessagePartToDisplayTextFormatter class.
        /// </summary>
        public MessagePartToDisplayTextFormatter() : base(CreateConverters(), new StringMessageBuilderFactory())
        {
        }

        private static IEnumerable<IMessagePartConverter<IMessagePart, string>> CreateConverters()
        {
            // Each entry handles the part type named by its generic parameter. For example, a
            // group link named "ops" contributes "#" then "ops", and a file link contributes its
            // file name, a space, then its size.
            return new IMessagePartConverter<IMessagePart, string>[]
            {
                new PlainTextMessagePartToDisplayTextConverter(), 
                new InlineImageMessagePartToDisplayTextConverter(), 
                new DownloadableFileLinkMessagePartToDisplayTextConverter(), 
                new GroupLinkMessagePartToDisplayTextConverter(), 
                new HyperlinkMessagePartToDisplayTextConverter(), 
                new UserLinkMessagePartToDisplayTextConverter(), 
                new HashtagMessagePartToDisplayTextConverter(), 
                new UserLinkMessagePartToDisplayTextConverter(), 
                new UploadedFileMessagePartToDisplayTextConverter(), 
                new EmojiMessagePartToDisplayTextConverter()
            }.CreateEnumerable();
        }

        #endregion
    }
}
