/*
 * Event data asking a handler to configure an instant messaging flow, passed through unchecked as
 * Flow.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public class WrappedInstantMessagingFlowConfigurationRequestedEventArgs : EventArgs
    {
        public WrappedInstantMessagingFlowConfigurationRequestedEventArgs(IWrappedInstantMessagingFlow flow)
        {
            Flow = flow;
        }

        public IWrappedInstantMessagingFlow Flow { get; }
    }
}
