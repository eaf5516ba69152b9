using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Tells whether a reader can read an environment: the operations a read would execute, and the
    /// operations that were rejected. The environment is readable when there is an operation to execute.
    /// Instances cannot be modified.
    /// </summary>
    public sealed class ReadableStatus
    {
        /// <summary>
        /// Initializes a new readable instance of the <see cref="ReadableStatus"/> class.
        /// </summary>
        /// <param name="requiredOperation">The operation that a read executes.</param>
        public ReadableStatus(IReadOperationDescription requiredOperation)
            : this(new[] { requiredOperation }, Enumerable.Empty<IReadOperationRejection>())
        {
            Runtime.AssertionHelper.NotNull(requiredOperation, nameof(requiredOperation));
        }

        /// <summary>
        /// Initializes a new unreadable instance of the <see cref="ReadableStatus"/> class.
        /// </summary>
        /// <param name="rejectedOperation">The operation that was rejected, and why.</param>
        public ReadableStatus(IReadOperationRejection rejectedOperation)
            : this(Enumerable.Empty<IReadOperationDescription>(), new[] { rejectedOperation })
        {
            Runtime.AssertionHelper.NotNull(rejectedOperation, nameof(rejectedOperation));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadableStatus"/> class.
        /// </summary>
        /// <param name="requiredOperations">The operations that a read executes; none when the environment is not readable.</param>
        /// <param name="rejectedOperations">The operations that were rejected.</param>
        public ReadableStatus(IEnumerable<IReadOperationDescription> requiredOperations, IEnumerable<IReadOperationRejection> rejectedOperations)
        {
            Runtime.AssertionHelper.NotNull(requiredOperations, nameof(requiredOperations));
            Runtime.AssertionHelper.NotNull(rejectedOperations, nameof(rejectedOperations));

            RequiredOperations = requiredOperations.ToList().AsReadOnly();
            RejectedOperations = rejectedOperations.ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets a value indicating whether the environment is readable.
        /// </summary>
        public bool IsReadable => RequiredOperations.Count > 0;

        /// <summary>
        /// Gets the operations that a read executes.
        /// </summary>
        public IReadOnlyList<IReadOperationDescription> RequiredOperations { get; }

        /// <summary>
        /// Gets the operations that were rejected.
        /// </summary>
        public IReadOnlyList<IReadOperationRejection> RejectedOperations { get; }

        /// <summary>
        /// Gets the string form of the status, with the full stack traces of the errors that caused rejections.
        /// </summary>
        /// <returns>The string form.</returns>
        public string ToStringWithFullStackTraces()
        {
            return ToString(RejectedOperations.Select(r => r.ToStringWithFullStackTrace()));
        }

        public override string ToString()
        {
            return ToString(RejectedOperations.Select(r => r.ToString()));
        }

        private string ToString(IEnumerable<string> rejections)
        {
            return "[Readable Status: Is Readable='" + IsReadable + "', Required Operations='" + string.Join(",", RequiredOperations) + "', Rejected Operations='" + string.Join(",", rejections) + "']";
        }
    }
}
