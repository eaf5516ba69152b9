using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// The data that a reader has read, with the operations it executed and those it rejected.
    /// </summary>
    /// <typeparam name="TData">The type of the data.</typeparam>
    public sealed class ReadResult<TData>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadResult{TData}"/> class.
        /// </summary>
        /// <param name="data">The data read.</param>
        /// <param name="executedOperation">The operation executed to read it.</param>
        public ReadResult(TData data, IReadOperationDescription executedOperation)
            : this(data, new[] { executedOperation }, Enumerable.Empty<IReadOperationRejection>())
        {
            Runtime.AssertionHelper.NotNull(executedOperation, nameof(executedOperation));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadResult{TData}"/> class.
        /// </summary>
        /// <param name="data">The data read.</param>
        /// <param name="executedOperations">The operations executed to read it, in order.</param>
        /// <param name="rejectedOperations">The operations that were rejected.</param>
        public ReadResult(TData data, IEnumerable<IReadOperationDescription> executedOperations, IEnumerable<IReadOperationRejection> rejectedOperations)
        {
            Runtime.AssertionHelper.NotNull(executedOperations, nameof(executedOperations));
            Runtime.AssertionHelper.NotNull(rejectedOperations, nameof(rejectedOperations));

            Data = data;
            ExecutedOperations = executedOperations.ToList().AsReadOnly();
            RejectedOperations = rejectedOperations.ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the data read.
        /// </summary>
        public TData Data { get; }

        /// <summary>
        /// Gets the operations executed to read the data, in order.
        /// </summary>
        public IReadOnlyList<IReadOperationDescription> ExecutedOperations { get; }

        /// <summary>
        /// Gets the operations that were rejected.
        /// </summary>
        public IReadOnlyList<IReadOperationRejection> RejectedOperations { get; }

        public override string ToString()
        {
            return "[Read Result: Data='" + Data + "', Executed Operations='" + string.Join(",", ExecutedOperations) + "', Rejected Operations='" + string.Join(",", RejectedOperations) + "']";
        }
    }
}
