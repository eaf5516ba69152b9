using System;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Tells why a read operation cannot be executed, where an error was the cause.
    /// </summary>
    public sealed class ReadOperationRejectionWithError : ReadOperationRejection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOperationRejectionWithError"/> class.
        /// </summary>
        /// <param name="operationDescription">The operation that was rejected.</param>
        /// <param name="reason">The reason why the operation was rejected.</param>
        /// <param name="exception">The error that caused the rejection.</param>
        public ReadOperationRejectionWithError(IReadOperationDescription operationDescription, string reason, Exception exception)
            : base(operationDescription, reason)
        {
            Exception = exception;
        }

        /// <summary>
        /// Gets the error that caused the rejection.
        /// </summary>
        public Exception Exception { get; }

        /// <inheritdoc/>
        public override string ToStringWithFullStackTrace()
        {
            return "[Rejected '" + OperationDescription + "': " + Reason + " Error: " + Exception + "]";
        }

        public override string ToString()
        {
            return "[Rejected '" + OperationDescription + "': " + Reason + " Error: " + Exception?.Message + "]";
        }
    }
}
