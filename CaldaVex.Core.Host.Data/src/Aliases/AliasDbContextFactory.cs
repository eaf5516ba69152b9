namespace CaldaVex.Core.Host.Data.Aliases
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Host.Data.Database.EventSourcing;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    /// <summary>
    /// Represents a <see cref="IEventDbContextFactory" /> for the alias database.
    /// </summary>
    public sealed class AliasDbContextFactory : IEventDbContextFactory, IDbContextFactory<BaseEventDbContext>
    {
        #region Fields

        /// <summary>
        /// The DB context name or connection string.
        /// </summary>
        private readonly string nameOrConnectionString;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AliasDbContextFactory" /> class.
        /// </summary>
        /// <param name="nameOrConnectionString">The name or connection string.</param>
        public AliasDbContextFactory(string nameOrConnectionString)
        {
            // Null or empty is rejected here, so every context this factory creates gets a
            // non-empty name or connection string.
            AssertionHelper.NotNullOrEmpty(nameOrConnectionString, "nameOrConnectionString");

            this.nameOrConnectionString = nameOrConnectionString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AliasDbContextFactory"/> class.
        /// </summary>
        public AliasDbContextFactory()
            : this("default")
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Disables the database initialization for the DB context.
        /// </summary>
        public static void DisableDatabaseInitialization()
        {
            // Passing null removes the Entity Framework initializer for AliasDbContext, so the
            // database is not created or changed when the context is first used. This applies to
            // the whole process and should be called before any context is used.
            System.Data.Entity.Database.SetInitializer<AliasDbContext>(null);
        }

        /// <summary>
        /// Creates a new event DB context.
        /// </summary>
        /// <returns>The event DB context.</returns>
        public IEventDbContext Create()
        {
            return new AliasDbContext(this.nameOrConnectionString);
        }

        /// <summary>
        /// Creates a new event DB context.
        /// </summary>
        /// <returns>The event DB context.</returns>
        BaseEventDbContext IDbContextFactory<BaseEventDbContext>.Create()
        {
            // Explicit implementation for the Entity Framework factory interface; it builds the
            // same context as Create above.
            return new AliasDbContext(this.nameOrConnectionString);
        }

        #endregion Methods
    }
}
