/*
 * Declares a stateful builder for inbound RTF messages. Text, line breaks, tabs, hyperlinks,
 * download-link placeholders, story titles and downloadable file details are appended to it, along
 * with the sender alias and an alert flag. Result yields the finished RtfMessage.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public interface IInboundRtfMessageBuilder
    {
        RtfMessage Result { get; }

        void AppendText(string text);
        void AppendLine();
        void AppendTab();

        void AppendHyperlink(string url, string text);
        void AppendDownloadLinkPlaceholder();

        void AppendStoryTitle(string storyTitle);
        void AddDownloadableFileInfo(int messagePartPlaceholderId, string fileName, long fileSizeBytes, string fileId);

        void SetSenderAlias(string senderAlias);

        void SetAsAlert();
    }
}
