/*
 * Detects a file transfer invitation that arrived as a text/x-msmsgsinvite instant message and
 * replies on the same flow with a CANCEL message. The method returns true only when it sent that
 * reply. An empty body, another content type, a body missing the expected headers, or an
 * invitation without a numeric cookie all return false.
 */
namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using System.Net.Mime;
    using System.Text;
    using System.Text.RegularExpressions;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    /// <summary>
    ///     Represents a mechanism to reject message-converted file transfers.
    /// </summary>
    internal sealed class FileTransferRejecter : IFileTransferRejecter
    {
        /// <inheritdoc />
        public bool TryRejectMessageAsFileTransferRequest(
            ContentType contentType, 
            string textBody, 
            IWrappedInstantMessagingFlow instantMessagingFlow)
        {
            AssertionHelper.NotNull(contentType, "contentType");
            AssertionHelper.NotNull(instantMessagingFlow, "instantMessagingFlow");

            if (string.IsNullOrEmpty(textBody))
            {
                return false;
            }

            // All four checks must pass. The media type and body prefixes are compared ordinally,
            // and the two header names may appear anywhere in the body. "Application-File" also
            // occurs inside "Application-FileSize", so the third check passes whenever the fourth
            // does.
            if (contentType.MediaType.StartsWith("text/x-msmsgsinvite", System.StringComparison.Ordinal) && 
                textBody.StartsWith("Application-Name: File Transfer", System.StringComparison.Ordinal) &&
                textBody.Contains("Application-File") && 
                textBody.Contains("Application-FileSize"))
            {
                // The pattern captures the digits after "Invitation-Cookie:" and one whitespace
                // character; "Invitation-Cookie: 12345" yields "12345", and the first match in the
                // body is used.
                var invitationCookieRegex = new Regex(@"Invitation-Cookie:\s(\d+)");
                var invitationCookieMatch = invitationCookieRegex.Match(textBody);
                if (invitationCookieMatch.Success)
                {
                    var invitationCookie = invitationCookieMatch.Groups[1].Value;
                    Logger.Verbose(
                        "Rejecting file transfer request with cookie '{0}' in conversation with remote user '{1}'.",
                        invitationCookie,
                        instantMessagingFlow.Call.RemoteEndpoint.RemoteParticipant.Uri);

                    // The reply repeats the cookie from the request and ends its header block with
                    // an empty line (CRLF CRLF).
                    var rejectFileXferMessageBody = "Invitation-Command: CANCEL\r\n" +
                                                    $"Invitation-Cookie: {invitationCookie}\r\n" +
                                                    "Cancel-Code: REJECT_NOT_INSTALLED\r\n\r\n";

                    // The returned task is not awaited, so the method returns true without waiting
                    // for the send to finish.
                    instantMessagingFlow.SendMessageAsync(
                        new ContentType("text/x-msmsgsinvite; charset=UTF-8"),
                        Encoding.UTF8.GetBytes(rejectFileXferMessageBody));

                    return true;
                }

                // This is reached when the invitation matched but had no numeric cookie; nothing
                // is sent and false is returned below.
                Logger.Verbose(
                    "Skipping rejection of file transfer request in conversation with remote user '{0}' as the invitation cookie could not be extracted from the request.",
                    instantMessagingFlow.Call.RemoteEndpoint.RemoteParticipant.Uri);
            }

            return false;
        }
    }
}
