using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// An <see cref="IMetadataBasedAsyncOperationBuffer{TMetadata}"/> whose metadata are bit flags: operations whose
    /// flags share a bit run one after another in the order they were enqueued; others run side by side.
    /// </summary>
    public sealed class BitFlagAsyncOperationBuffer : AbstractAsyncOperationBuffer<int>, IMetadataBasedAsyncOperationBuffer<int>
    {
        /// <summary>
        /// Constructs a new <see cref="BitFlagAsyncOperationBuffer"/>.
        /// </summary>
        public BitFlagAsyncOperationBuffer() : base(int.MaxValue)
        {
        }

        /// <see cref="IMetadataBasedAsyncOperationBuffer{TMetadata}.EnqueueAsync{TResult}"/>
        public Task<TResult> EnqueueAsync<TResult>(IAsyncOperation<TResult> operation, int metadata)
        {
            return Enqueue(operation, metadata);
        }

        private protected override bool Conflicts(int other, int candidate)
        {
            return (other & candidate) != 0;
        }
    }
}
