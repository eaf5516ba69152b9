/*
 * Creates installers and verifiers; neither method takes arguments.
 */
namespace CaldaVex.Core.Host.Data.Database.Management
{
  public interface IDatabaseInstallerFactory
  {
	  IDatabaseInstaller CreateInstaller();

	  IDatabaseVerifier CreateVerifier();
  }
}
