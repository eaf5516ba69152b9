/*
 * Lists the states a file-transfer download stream can be in, from Header to End.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal enum FileTransferDownloadStreamState
    {
        Header,
        RequestId,
        PartHeader,
        Block,
        End
    }
}
