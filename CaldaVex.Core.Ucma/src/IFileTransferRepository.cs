/*
 * Declares disposable storage for transferred file streams, keyed by endpoint, conversation and
 * file IDs, with bulk removal per conversation or per endpoint; storing accepts a cancellation
 * token and returns a long.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma
{
    public interface IFileTransferRepository : System.IDisposable
    {
        void Initialize();

        Stream GetFileStream( string endpointId, string conversationId, string fileId );

        Task<long> SetFileStreamAsync( string endpointId, string conversationId, string fileId, Stream stream, CancellationToken cancellationToken );

        void RemoveConversationFiles( string endpointId, string conversationId );

        void RemoveEndpointFiles( string endpointId );
    }
}
