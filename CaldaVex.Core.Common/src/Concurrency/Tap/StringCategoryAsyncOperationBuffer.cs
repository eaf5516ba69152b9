using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// An <see cref="IMetadataBasedAsyncOperationBuffer{TMetadata}"/> whose metadata are category names: operations of
    /// the same category run one after another in the order they were enqueued; others run side by side.
    /// </summary>
    public sealed class StringCategoryAsyncOperationBuffer : AbstractAsyncOperationBuffer<string>, IMetadataBasedAsyncOperationBuffer<string>
    {
        /// <summary>
        /// Constructs a new <see cref="StringCategoryAsyncOperationBuffer"/>.
        /// </summary>
        public StringCategoryAsyncOperationBuffer() : base(int.MaxValue)
        {
        }

        /// <see cref="IMetadataBasedAsyncOperationBuffer{TMetadata}.EnqueueAsync{TResult}"/>
        public Task<TResult> EnqueueAsync<TResult>(IAsyncOperation<TResult> operation, string metadata)
        {
            return Enqueue(operation, metadata);
        }

        private protected override bool Conflicts(string other, string candidate)
        {
            return string.Equals(other, candidate, StringComparison.Ordinal);
        }
    }
}
