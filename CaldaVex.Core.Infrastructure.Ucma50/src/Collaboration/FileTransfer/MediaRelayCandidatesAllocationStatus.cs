/*
 * Records the outcome of allocating media relay candidates: none attempted, success, or one of
 * several named failure causes.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal enum MediaRelayCandidatesAllocationStatus
    {
        /// <summary>
        /// This is the first member, so it has value zero and is the default.
        /// </summary>
        NoAllocationAttempted,
        AllocationSucceeded,
        DnsResolutionFailure,
        ConnectionFailure,
        CredentialsRejected,
        FipsEncryptionNegotiationFailure,
        AllocationFailed,
        NoMediaRelayPingMessageResponse,
        NoAllocationResponse,
        ConnectionReset,
        UnableToConnect
    }
}
