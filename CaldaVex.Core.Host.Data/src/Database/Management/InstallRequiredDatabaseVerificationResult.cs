namespace CaldaVex.Core.Host.Data.Database.Management
{
    /// <summary>
    /// Represents the result which indicates that the core database needs to be installed.
    /// </summary>
    public class InstallRequiredDatabaseVerificationResult
        : IDatabaseVerificationResult
    {
        /// <inheritdoc />
        public override string ToString()
        {
            // Carries no data. The only state it reports is its type, so callers tell the results
            // apart by type.
            return "[Install Required Database Verification Result]";
        }
    }
}
