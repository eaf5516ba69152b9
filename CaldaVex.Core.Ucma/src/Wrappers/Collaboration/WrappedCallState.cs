/*
 * Enumerates call states and the reasons for state transitions, both with implicit values from 0
 * in declaration order.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Established is first, so an unset WrappedCallState reads Established, not Idle.
    /// </summary>
    public enum WrappedCallState
    {
        Established,
        Establishing,
        Idle,
        Incoming,
        Terminated,
        Terminating,
        Transferring
    }

    /// <summary>
    /// Members are alphabetical, so None is not 0; Accepted is the default value.
    /// </summary>
    public enum WrappedCallStateTransitionReason
    {
        Accepted,
        CallDelayed,
        CallParked,
        CallReplaced,
        CallTransferred,
        Canceled,
        Deflected,
        DeflectedByAutomaticCallDistributor,
        DeflectedToAnotherDestination,
        DeflectedToDelegate,
        DeflectedToTeam,
        DeflectedWithUnknownReason,
        EstablishFailed,
        Established,
        Establishing,
        None,
        ParkFailed,
        Ringing,
        Terminated,
        TerminatedLocally,
        TerminatedRemotely,
        TransferAccepted,
        TransferFailed,
        TransferSent,
        TransferredLocally,
        TransferredRemotely
    }
}
