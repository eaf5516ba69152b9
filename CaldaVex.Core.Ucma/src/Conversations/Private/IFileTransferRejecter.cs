using System.Net.Mime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    /// <summary>
    /// Provides the ability to reject mesages, that appear to be file transfer requests when they do not start with more application endpoints.
    /// </summary>
    internal interface IFileTransferRejecter
    {
        /// <summary>
        /// The result reports whether the message was rejected as a file transfer request.
        /// </summary>
        bool TryRejectMessageAsFileTransferRequest(ContentType contentType, string textBody, IWrappedInstantMessagingFlow instantMessagingFlow);
    }
}
