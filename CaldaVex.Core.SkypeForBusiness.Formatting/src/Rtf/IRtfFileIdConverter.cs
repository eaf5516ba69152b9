/*
 * Declares conversion between collaboration file ids and RTF tokens in both directions; the
 * reverse direction also takes the chat id and the file name.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public interface IRtfFileIdConverter
    {
        string GetRtfToken(Collaboration.Model.IFileId fileId);

        Collaboration.Model.IFileId GetFileId(string chatId, string rtfToken, string fileName);
    }
}
