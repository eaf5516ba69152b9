namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Tells why a read operation cannot be executed.
    /// </summary>
    public interface IReadOperationRejection
    {
        /// <summary>
        /// Gets the reason why the operation was rejected.
        /// </summary>
        string Reason { get; }

        /// <summary>
        /// Gets the string form of the rejection, with the full stack trace of any error that caused it.
        /// </summary>
        /// <returns>The string form.</returns>
        string ToStringWithFullStackTrace();
    }
}
