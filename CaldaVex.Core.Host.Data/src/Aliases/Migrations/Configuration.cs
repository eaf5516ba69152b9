/*
 * Configures Entity Framework migrations for AliasDbContext with explicit migrations only and no
 * seed data.
 */
using System.Data.Entity.Migrations;

namespace CaldaVex.Core.Host.Data.Aliases.Migrations
{
	internal sealed class Configuration : DbMigrationsConfiguration<AliasDbContext>
	{
		public Configuration()
		{
			// With automatic migrations off, every model change needs its own migration class.
			AutomaticMigrationsEnabled = false;
			MigrationsDirectory = @"Aliases\Migrations";
		}

		protected override void Seed(AliasDbContext context)
		{
		}
	}
}
