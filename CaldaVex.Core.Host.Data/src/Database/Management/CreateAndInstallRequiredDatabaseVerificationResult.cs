namespace CaldaVex.Core.Host.Data.Database.Management
{
	/// <summary>
	/// Represents the verification result of a database that must be created and installed.
	/// </summary>
	public sealed class CreateAndInstallRequiredDatabaseVerificationResult : InstallRequiredDatabaseVerificationResult
	{
		/// <summary>
		/// Returns a string that represents the current result.
		/// </summary>
		/// <returns>A string that represents the current result.</returns>
		public override string ToString()
		{
			// The type derives from the install-required result, so callers that check for
			// install-required also match this case and must test for it first if they need to
			// tell the two apart.
			return "[Create And Install Required Database Verification Result]";
		}
	}
}
