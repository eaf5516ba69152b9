using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// An <see cref="ISimpleAsyncOperationBuffer"/> that starts every operation as soon as it is enqueued, and can
    /// cancel all of them.
    /// </summary>
    public sealed class DefaultAsyncOperationBuffer : AbstractAsyncOperationBuffer<object>, ISimpleAsyncOperationBuffer
    {
        /// <summary>
        /// Constructs a new <see cref="DefaultAsyncOperationBuffer"/>.
        /// </summary>
        public DefaultAsyncOperationBuffer() : base(int.MaxValue)
        {
        }

        /// <see cref="ISimpleAsyncOperationBuffer.EnqueueAsync{TResult}"/>
        public Task<TResult> EnqueueAsync<TResult>(IAsyncOperation<TResult> operation)
        {
            return Enqueue(operation, null);
        }

        private protected override bool Conflicts(object other, object candidate)
        {
            return false;
        }
    }
}
