namespace CaldaVex.Core.Common.Runtime.Validation
{
    /// <summary>
    /// An error found by validating data: an error code and a message. Instances cannot be modified.
    /// </summary>
    /// <typeparam name="TErrorCode">The type of the error code.</typeparam>
    public sealed class ValidationError<TErrorCode> : IValidationError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationError{TErrorCode}"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="errorMessage">The message that describes the error.</param>
        public ValidationError(TErrorCode errorCode, string errorMessage)
        {
            AssertionHelper.NotNull(errorMessage, nameof(errorMessage));

            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public TErrorCode ErrorCode { get; }

        /// <inheritdoc/>
        public string ErrorMessage { get; }

        public override string ToString()
        {
            return "[Validation Error: Error Code='" + ErrorCode + "', Error Message='" + ErrorMessage + "']";
        }
    }
}
