using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Read access to a received SIP request.
    /// </summary>
    public interface IWrappedSipRequestData
    {
        /// <summary>
        /// Returns the message body as text.
        /// </summary>
        string GetMessageBodyString();

        /// <summary>
        /// Gets a collection of the SIP message signaling headers.
        /// </summary>
        /// <returns>A collection of SIP message signaling headers.</returns>
        IEnumerable<string> GetMessageSignalingHeaders();
    }
}
