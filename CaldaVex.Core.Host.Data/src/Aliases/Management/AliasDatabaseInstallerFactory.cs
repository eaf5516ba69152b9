/*
 * Supplies the alias database's installer and verifier. The installer is built on AliasDbContext
 * with the same migrations configuration that AliasDatabaseVerifier uses. Each call returns a new
 * instance.
 */
using CaldaVex.Core.Host.Data.Aliases.Migrations;
using CaldaVex.Core.Host.Data.Database.Management;

namespace CaldaVex.Core.Host.Data.Aliases.Management
{
	public sealed class AliasDatabaseInstallerFactory : IDatabaseInstallerFactory
	{
		public IDatabaseInstaller CreateInstaller()
		{
			// The Migrations qualifier is needed because name lookup finds the
			// CaldaVex.Core.Host.Data.Configuration namespace before it reaches this file's using
			// directives.
			return new DatabaseInstaller<AliasDbContext>(new Migrations.Configuration());
		}

		public IDatabaseVerifier CreateVerifier()
		{
			return new AliasDatabaseVerifier();
		}
	}
}
