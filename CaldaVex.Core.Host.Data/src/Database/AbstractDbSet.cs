using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Database
{
	/// <summary>
	/// Represents an implementation of <see cref="IWrappedDbSet{TEntity}"/> that wraps an existing <see cref="IDbSet{TEntity}"/>.
	/// </summary>
	/// <typeparam name="TEntity">The type of the entity.</typeparam>
	internal abstract class AbstractDbSet<TEntity> : IWrappedDbSet<TEntity> where TEntity : class
	{
		/// <summary>
		/// The wrapped <see cref="IDbSet{TEntity}"/>.
		/// </summary>
		private readonly IDbSet<TEntity> set;

		/// <summary>
		/// Initializes a new instance of the <see cref="AbstractDbSet{TEntity}"/> class.
		/// </summary>
		/// <param name="set">The wrapped <see cref="IDbSet{TEntity}"/>.</param>
		protected AbstractDbSet(IDbSet<TEntity> set)
		{
			// A null set would fail only on first use, far from the place it was supplied, so it
			// is rejected here.
			AssertionHelper.NotNull(set, "set");

			this.set = set;
		}

		/// <summary>
		/// Attaches the specified entity to the <see cref="IWrappedDbContext"/>.
		/// </summary>
		/// <param name="entity">The entity to attach.</param>
		/// <returns>The updated entity.</returns>
		public TEntity Attach(TEntity entity)
		{
			// Attach, Add and Remove only change tracked state and are not wrapped; database
			// errors from them appear later, when the changes are saved.
			return this.set.Attach(entity);
		}

		/// <summary>
		/// Adds the specified entity to the <see cref="IWrappedDbContext"/>.
		/// </summary>
		/// <param name="entity">The entity to add.</param>
		/// <returns>The newly added entity.</returns>
		public TEntity Add(TEntity entity)
		{
			return this.set.Add(entity);
		}

		/// <summary>
		/// Removes the specified entity to the <see cref="IWrappedDbContext"/> and
		/// marks it for deletion.
		/// </summary>
		/// <param name="entity">The entity to remove.</param>
		/// <returns>The removed entity.</returns>
		public TEntity Remove(TEntity entity)
		{
			return this.set.Remove(entity);
		}

		/// <summary>
		/// Queries the contents of the set and transforms them using the specified function
		/// that supports asynchronous access.
		/// </summary>
		/// <typeparam name="TResult">The return type of the queryFunc.</typeparam>
		/// <param name="queryFunc">
		/// A function to transform the set into the result of an asynchronous operation.
		/// </param>
		/// <returns>
		/// A <see cref="Task{TResult}"/> representing the asynchronous query operation.
		/// </returns>
		public Task<TResult> QueryAsync<TResult>(Func<IQueryable<TEntity>, Task<TResult>> queryFunc)
		{
			// The query function runs inside the wrapper, so any failure while building or
			// awaiting the query is raised as a DatabaseOperationException with a typed failure
			// reason rather than as a raw Entity Framework or SQL exception.
			return DatabaseExceptionHelper.WrapQueryOrUpdateAsync(() => queryFunc(this.set));
		}

		/// <summary>
		/// Queries the contents of the set and transforms them using the specified function
		/// that supports asynchronous access and allows to perform the operation with
		/// a <see cref="CancellationToken"/>..
		/// </summary>
		/// <param name="queryFunc">
		/// A function to transform the set into the result IQueryable.
		/// </param>
		/// <param name="cancellationToken">A <see cref="CancellationToken"/> used to cancel the operation.</param>
		/// <returns>
		/// A <see cref="Task{TResult}"/> representing the asynchronous query operation.
		/// </returns>
		public Task<List<TEntity>> QueryAsync(Func<IQueryable<TEntity>, IQueryable<TEntity>> queryFunc, CancellationToken cancellationToken)
		{
			// The query is materialized with ToListAsync inside the wrapper, so errors raised
			// while the rows are enumerated are translated too, and the token can cancel the fetch
			// itself.
			return DatabaseExceptionHelper.WrapQueryOrUpdateAsync(() => queryFunc(this.set).ToListAsync(cancellationToken));
		}
	}
}
