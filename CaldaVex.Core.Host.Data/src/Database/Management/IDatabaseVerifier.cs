/*
 * Checks a connection string and returns an IDatabaseVerificationResult.
 */
namespace CaldaVex.Core.Host.Data.Database.Management
{
  public interface IDatabaseVerifier
  {
	  IDatabaseVerificationResult VerifyConnection(string connectionString);
  }
}
