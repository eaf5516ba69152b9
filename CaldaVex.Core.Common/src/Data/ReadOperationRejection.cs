namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Tells why a read operation cannot be executed.
    /// </summary>
    public class ReadOperationRejection : IReadOperationRejection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOperationRejection"/> class.
        /// </summary>
        /// <param name="operationDescription">The operation that was rejected.</param>
        /// <param name="reason">The reason why the operation was rejected.</param>
        public ReadOperationRejection(IReadOperationDescription operationDescription, string reason)
        {
            Runtime.AssertionHelper.NotNull(operationDescription, nameof(operationDescription));

            OperationDescription = operationDescription;
            Reason = reason;
        }

        /// <summary>
        /// Gets the operation that was rejected.
        /// </summary>
        protected IReadOperationDescription OperationDescription { get; }

        /// <inheritdoc/>
        public string Reason { get; }

        /// <inheritdoc/>
        public virtual string ToStringWithFullStackTrace()
        {
            return ToString();
        }

        public override string ToString()
        {
            return "[Rejected '" + OperationDescription + "': " + Reason + "]";
        }
    }
}
