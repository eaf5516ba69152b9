using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A conversion of <see cref="InlineImageMessagePart"/> to <see cref="string"/>.
    /// </summary>
    internal sealed class InlineImageMessagePartToDisplayTextConverter : AbstractDownloadableFileLinkMessagePartToDisplayTextConverter<InlineImageMessagePart>
    {
    }
}
