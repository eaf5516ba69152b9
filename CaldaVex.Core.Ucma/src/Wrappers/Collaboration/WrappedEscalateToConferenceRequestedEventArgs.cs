/*
 * Event data for an escalate-to-conference request; it carries no fields.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public class WrappedEscalateToConferenceRequestedEventArgs : EventArgs
    {
        public WrappedEscalateToConferenceRequestedEventArgs()
        {
        }
    }
}
