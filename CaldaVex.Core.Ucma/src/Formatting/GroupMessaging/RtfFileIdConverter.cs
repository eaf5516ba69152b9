/*
 * Maps group conversation file ids to and from the short tokens used in RTF content. GetRtfToken
 * pulls the FileId segment out of a file link upload token, and falls back to the whole token when
 * no file link is found. GetFileId builds a file link token from a chat id, an RTF token and a
 * file name, in a form GetRtfToken can read back.
 */
using System;
using System.Text.RegularExpressions;

using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.SkypeForBusiness.Formatting.Rtf;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class RtfFileIdConverter : IRtfFileIdConverter
    {
        private static readonly Regex CollaborationDownloadFileIdRegex = new Regex(
            @"(ma-filelink://(?<Domain>[^\[]+?)/(?<Guid>[^\[]+?)/(?<FileId>[^\[]+?)/(?<FileName>[^\[]+?.*))",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public string GetRtfToken(IFileId fileId)
        {
            AssertionHelper.NotNull(fileId, "fileId");

            GroupConversationFileId groupConversationFileId = fileId as GroupConversationFileId;
            if (groupConversationFileId == null)
            {
                throw new ArgumentException(string.Format(
                    "Unable to convert file ID {0} as the type '{1}' was not recognised.", 
                    fileId, 
                    fileId.GetType()));
            }

            string match = CollaborationDownloadFileIdRegex.Match(groupConversationFileId.FileUploadToken).Groups["FileId"].Value;
            if (!string.IsNullOrEmpty(match))
                return match;

            return groupConversationFileId.FileUploadToken;
        }

        public IFileId GetFileId(string chatId, string rtfToken, string fileName)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            AssertionHelper.NotNullOrEmpty(rtfToken, "rtfToken");
            AssertionHelper.NotNullOrEmpty(fileName, "fileName");

            return new GroupConversationFileId(chatId.Replace("ma-chan", "ma-filelink") + "/" + rtfToken + "/" + fileName + "/");
        }
    }
}
