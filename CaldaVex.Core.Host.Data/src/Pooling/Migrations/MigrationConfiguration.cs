using System.Data.Entity.Migrations;

namespace CaldaVex.Core.Host.Data.Pooling.Migrations
{
    /// <summary>
    /// A class for configuring the database migrations.
    /// </summary>
    internal sealed class MigrationConfiguration : DbMigrationsConfiguration<SessionPoolDbContext>
    {
        /// <summary>
        /// The constructor of the <see cref="MigrationConfiguration" /> class.
        /// </summary>
        public MigrationConfiguration()
        {
            // Migrations must be explicit here; the installer factory sets this differently on its
            // own instance.
            this.AutomaticMigrationsEnabled = false;
            // Must stay identical to the key used by the installer, since migration history rows
            // are matched by this key.
            this.ContextKey = "CaldaVex.Core.Host.Data.SessionPoolDbContext";
        }

        #region Protected Methods

        /// <summary>
        /// Intentionally no seed data; both tables start empty.
        /// </summary>
        protected override void Seed(SessionPoolDbContext context)
        {
        }

        #endregion
    }
}
