/*
 * Wraps a wrapped file transfer call, together with a remote user id, into an
 * IManagedFileTransferCall.
 */
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal interface IManagedFileTransferCallFactory
    {
        IManagedFileTransferCall Create(IWrappedFileTransferCall fileTransferCall, string remoteUserId);
    }
}
