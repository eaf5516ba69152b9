/*
 * Declares an instant messaging call that exposes its flow and the remote user agent. It can be
 * established with no arguments, or to a destination URI with a toast message. It raises
 * flow-configuration and auto-accept events.
 */
using System;

using System.Threading.Tasks;

using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedInstantMessagingCall : IWrappedCall, IEventWrapper
    {
        event EventHandler<WrappedInstantMessagingFlowConfigurationRequestedEventArgs> InstantMessagingFlowConfigurationRequested;
        event EventHandler<WrappedAutoAcceptNeededEventArgs> AutoAcceptNeeded;

        bool IsImmediateAutoAcceptNeeded { get; }
        IWrappedInstantMessagingFlow Flow { get; }
        string UserAgent { get; }

        Task EstablishAsync();
        Task EstablishAsync(string destinationUri, WrappedToastMessage toastMessage);
    }
}
