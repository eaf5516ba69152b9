/*
 * Event data carrying a received SDP answer string, stored unchecked and read-only.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public sealed class WrappedSdpAnswerReceivedEventArgs : EventArgs
    {
        public WrappedSdpAnswerReceivedEventArgs(string answer)
        {
            this.Answer = answer;
        }

        public string Answer { get; }
    }
}
