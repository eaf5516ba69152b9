/*
 * A narrowed set of class entities with Attach, Add and Remove, and queries run through callbacks
 * on IQueryable<TEntity>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Host.Data.Database
{
  public interface IWrappedDbSet<TEntity>
    where TEntity: class
  {
		TEntity Attach(TEntity entity);

		TEntity Add(TEntity entity);

	  TEntity Remove(TEntity entity);
		Task<TResult> QueryAsync<TResult>(Func<IQueryable<TEntity>, Task<TResult>> queryFunc);

		/// <summary>
		/// Takes a query-shaping function and a token and returns a List, while the other overload
		/// leaves the async step to its callback.
		/// </summary>
		Task<List<TEntity>> QueryAsync(Func<IQueryable<TEntity>, IQueryable<TEntity>> queryFunc, CancellationToken cancellationToken);
  }
}
