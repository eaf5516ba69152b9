/*
 * Plain holder for a channel's subject, presence state and presence text.
 */
using System;

namespace CaldaVex.Core.FrontEnd.Agent
{
    public sealed class ChannelState
    {
        public String Subject { get; set; }
        public PresenceState Presence { get; set; }
        public String PresenceText { get; set; }
    }
}
