/*
 * EF context for the session pool database. It exposes server instances and sessions through
 * IWrappedDbSet wrappers that are built the first time they are used. When the model is built, it
 * adds the datetime2 convention and the two entity configurations. Opening the connection and
 * saving changes asynchronously both go through DatabaseExceptionHelper.
 */
using System;
using System.Data.Entity;
using CaldaVex.Core.Host.Data.Database;

namespace CaldaVex.Core.Host.Data.Pooling
{
    /// <summary>
    /// A database context representation for session pool.
    /// </summary>
    internal sealed class SessionPoolDbContext : DbContext, ISessionPoolDbContext
    {
        #region Fields

        /// <summary>
        /// Each wrapper is created at most once per context, on the first property read. The
        /// default mode of Lazy makes that first creation thread-safe.
        /// </summary>
        private readonly Lazy<IWrappedDbSet<ServerInstance>> lazyServerInstances;
        private readonly Lazy<IWrappedDbSet<Session>> lazySessions;

        #endregion

        /// <summary>
        /// The constructor of the <see cref="SessionPoolDbContext" /> class.
        /// </summary>
        /// <param name="nameOrConnectionString">The name of the connection string or the connection string itself.</param>
        public SessionPoolDbContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
            // The factory methods call Set<T>() only when first needed, so constructing the
            // context does not touch the model.
            this.lazyServerInstances = new Lazy<IWrappedDbSet<ServerInstance>>(CreateServerInstanceDbSet);
            this.lazySessions = new Lazy<IWrappedDbSet<Session>>(CreateSessionDbSet);
        }

        #region Properties

        /// <summary>
        /// <see cref="ISessionPoolDbContext.ServerInstances"/>
        /// </summary>
        public IWrappedDbSet<ServerInstance> ServerInstances
        {
            get { return this.lazyServerInstances.Value; }
        }

        /// <summary>
        /// <see cref="ISessionPoolDbContext.Sessions"/>
        /// </summary>
        public IWrappedDbSet<Session> Sessions
        {
            get { return this.lazySessions.Value; }
        }

        /// <summary>
        /// Used only by the wrapper factory methods. Set&lt;T&gt;() returns the context's own set
        /// for that entity type.
        /// </summary>
        private IDbSet<ServerInstance> InternalServerInstances
        {
            get { return this.Set<ServerInstance>(); }
        }

        private IDbSet<Session> InternalSessions
        {
            get { return this.Set<Session>(); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// <see cref="IWrappedDbContext.OpenConnection"/>
        /// </summary>
        public void OpenConnection()
        {
            // Opens the connection explicitly so it stays open. Without this call, EF opens and
            // closes the connection around each operation.
            DatabaseExceptionHelper.WrapConnectionInitialization(() => this.Database.Connection.Open());
        }

        /// <summary>
        /// <see cref="System.Data.Entity.DbContext.SaveChangesAsync(System.Threading.CancellationToken)"/>
        /// </summary>
        public override System.Threading.Tasks.Task<int> SaveChangesAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Only the overload that takes a cancellation token is overridden. DbContext's
            // parameterless SaveChangesAsync delegates to this overload, so it is wrapped too.
            return DatabaseExceptionHelper.WrapQueryOrUpdateAsync(async () => await base.SaveChangesAsync(cancellationToken));
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// <see cref="System.Data.Entity.DbContext.OnModelCreating" />
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Adds the custom datetime2 convention to the model's conventions. InitialCreate
            // stores both DateTime columns as datetime2.
            modelBuilder.Conventions.Add(new DateTime2Convention());

            // These configurations set the keys, the required columns, State as a concurrency
            // token, and the table names. Changing them changes the model that the migrations
            // describe.
            modelBuilder.Configurations.Add(new ServerInstanceEntityTypeConfiguration());
            modelBuilder.Configurations.Add(new SessionEntityTypeConfiguration());

            base.OnModelCreating(modelBuilder);
        }

        #endregion

        #region Private Methods

        private IWrappedDbSet<Session> CreateSessionDbSet()
        {
            // Runs once, from the lazySessions field, and wraps the context's Set<Session>().
            return new SessionPoolDbSet<Session>(this.InternalSessions);
        }

        private IWrappedDbSet<ServerInstance> CreateServerInstanceDbSet()
        {
            // Runs once, from the lazyServerInstances field, and wraps the context's
            // Set<ServerInstance>().
            return new SessionPoolDbSet<ServerInstance>(this.InternalServerInstances);
        }

        #endregion
    }
}
