using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// An <see cref="ISimpleAsyncOperationBuffer"/> that runs at most a given number of operations at a time, starting
    /// them in the order they were enqueued; with the default of one, operations never overlap.
    /// </summary>
    public sealed class MaxLimitAsyncOperationBuffer : AbstractAsyncOperationBuffer<object>, ISimpleAsyncOperationBuffer
    {
        /// <summary>
        /// Constructs a new <see cref="MaxLimitAsyncOperationBuffer"/> that runs one operation at a time.
        /// </summary>
        public MaxLimitAsyncOperationBuffer() : this(1)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="MaxLimitAsyncOperationBuffer"/>.
        /// </summary>
        /// <param name="maxConcurrentOperations">The number of operations that may run at a time.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if <paramref name="maxConcurrentOperations"/> is below one.</exception>
        public MaxLimitAsyncOperationBuffer(int maxConcurrentOperations) : base(maxConcurrentOperations)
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
