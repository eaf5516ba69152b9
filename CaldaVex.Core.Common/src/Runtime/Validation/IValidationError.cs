namespace CaldaVex.Core.Common.Runtime.Validation
{
    /// <summary>
    /// An error found by validating data, whatever its error code type.
    /// </summary>
    public interface IValidationError
    {
        /// <summary>
        /// Gets the message that describes the error.
        /// </summary>
        string ErrorMessage { get; }
    }
}
