namespace CaldaVex.Core.Host.Data.Database.Management
{
    /// <summary>
    /// Represents the result which indicates that the core database is valid.
    /// </summary>
    public sealed class ValidDatabaseVerificationResult
        : IDatabaseVerificationResult
    {
        /// <inheritdoc />
        public override string ToString()
        {
            // Like the install-required result, this has no data beyond its type.
            return "[Valid Database Verification Result]";
        }
    }
}
