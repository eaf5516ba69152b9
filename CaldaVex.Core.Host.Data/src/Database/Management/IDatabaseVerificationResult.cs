namespace CaldaVex.Core.Host.Data.Database.Management
{
  /// <summary>
  /// Represents the result of verifying a database; the type of the result tells what the database needs.
  /// </summary>
  public interface IDatabaseVerificationResult
  {
  }
}
