using System.Data.Entity;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Host.Data.Database
{
  /// <summary>
  /// Represents an abstract database context.
  /// </summary>
  internal abstract class AbstractDbContext
    : DbContext, IWrappedDbContext
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AbstractDbContext"/> class.
    /// </summary>
    /// <param name="nameOrConnectionString">The name or connection string.</param>
    protected AbstractDbContext(string nameOrConnectionString)
      : base(nameOrConnectionString)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AbstractDbContext"/> class.
    /// </summary>
    protected AbstractDbContext()
    {
    }

    /// <summary>
    /// Opens the connection to the database.
    /// </summary>
    public void OpenConnection()
    {
      // Connection failures are turned into the project's database exceptions by the helper, so
      // callers do not handle provider-specific types.
      DatabaseExceptionHelper.WrapConnectionInitialization(() => this.Database.Connection.Open());
    }

    /// <summary>
    /// Asynchronously saves all changes made in this context to the underlying database.
    /// </summary>
    /// <param name="cancellationToken">A <see cref="T:System.Threading.CancellationToken" /> to observe while waiting for the task to complete.</param>
    /// <returns>
    /// A task that represents the asynchronous save operation. The task result contains the number of state entries written to
    /// the underlying database. This can include state entries for entities and/or relationships.
    /// </returns>
    /// <exception cref="T:System.Data.Entity.Infrastructure.DbUpdateException">An error occured sending updates to the database.</exception>
    /// <exception cref="T:System.Data.Entity.Infrastructure.DbUpdateConcurrencyException">
    /// A database command did not affect the expected number of rows. This usually indicates an optimistic
    /// concurrency violation; that is, a row has been changed in the database since it was queried.
    /// </exception>
    /// <exception cref="T:System.Data.Entity.Validation.DbEntityValidationException">
    /// The save was aborted because validation of entity property values failed.
    /// </exception>
    /// <exception cref="T:System.NotSupportedException">
    /// An attempt was made to use unsupported behavior such as executing multiple asynchronous
    /// commands concurrently on the same context instance.
    /// </exception>
    /// <exception cref="T:System.ObjectDisposedException">The context or connection have been disposed.</exception>
    public override Task<int> SaveChangesAsync(CancellationToken cancellationToken)
    {
      // The save is awaited inside the wrapper, so exceptions that happen asynchronously are
      // translated too, not only ones thrown synchronously.
      return DatabaseExceptionHelper.WrapQueryOrUpdateAsync<int>(async () => await base.SaveChangesAsync(cancellationToken));
    }
  }
}
