using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Pooling
{
    /// <summary>
    /// A factory class for creating database contexts for session pooling.
    /// </summary>
    public sealed class SessionPoolDbContextFactory : ISessionPoolDbContextFactory, IDbContextFactory<SessionPoolDbContext>
    {
        #region Fields

        private readonly string nameOrConnectionString;

        #endregion

        /// <summary>
        /// The constructor of the <see cref="SessionPoolDbContextFactory" /> class.
        /// </summary>
        /// <param name="nameOrConnectionString">The name of the connection string or the connection string itself.</param>
        public SessionPoolDbContextFactory(string nameOrConnectionString)
        {
            // A null or empty name is rejected here rather than when the first context opens.
            AssertionHelper.NotNullOrEmpty(nameOrConnectionString, "nameOrConnectionString");

            this.nameOrConnectionString = nameOrConnectionString;
        }

        /// <summary>
        /// The constructor of the <see cref="SessionPoolDbContextFactory" /> class.
        /// </summary>
        public SessionPoolDbContextFactory()
            : this("default")
        { }

        #region Public Methods

        /// <summary>
        /// Disables initialization of the database. Once this has been disabled, the database will not be initialized by EF Code First even when first used.
        /// See http://msdn.microsoft.com/en-us/library/gg679604%28v=vs.103%29.aspx.
        /// </summary>
        public static void DisableDatabaseInitialization()
        {
            // Passing null removes the Code First initializer, so the schema must come from the
            // installer's migrations.
            System.Data.Entity.Database.SetInitializer<SessionPoolDbContext>(null);
        }

        /// <summary>
        ///  <see cref="ISessionPoolDbContextFactory.Create"/>
        /// </summary>
        public ISessionPoolDbContext Create()
        {
            return new SessionPoolDbContext(this.nameOrConnectionString);
        }

        /// <summary>
        /// Explicit implementation used by Entity Framework tooling, which needs the concrete
        /// context type.
        /// </summary>
        SessionPoolDbContext IDbContextFactory<SessionPoolDbContext>.Create()
        {
            return new SessionPoolDbContext(this.nameOrConnectionString);
        }

        #endregion
    }
}
