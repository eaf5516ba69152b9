/*
 * Declares script generation and direct install or update, each from a connection string; the
 * Create methods return script text.
 */
namespace CaldaVex.Core.Host.Data.Database.Management
{
  public interface IDatabaseInstaller
  {
	  string CreateInstallScript(string connectionString);

	  string CreateUpdateScript(string connectionString);

	  void InstallDatabase(string connectionString);

	  void UpdateDatabase(string connectionString);
  }
}
