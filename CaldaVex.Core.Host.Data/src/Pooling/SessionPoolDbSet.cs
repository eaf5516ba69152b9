using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Database;

namespace CaldaVex.Core.Host.Data.Pooling
{
    /// <summary>
    /// An implementation of <see cref="IWrappedDbSet{TEntity}"/> used for session pooling.
    /// </summary>
    /// <typeparam name="TEntity">The type of entity to be represented in the database set.</typeparam>
    internal sealed class SessionPoolDbSet<TEntity> : IWrappedDbSet<TEntity>
        where TEntity : class
    {
        #region Fields

        private readonly IDbSet<TEntity> set;

        #endregion

        /// <summary>
        /// The constructor of the <see cref="SessionPoolDbSet{TEntity}"/> class.
        /// </summary>
        /// <param name="set">The set.</param>
        public SessionPoolDbSet(IDbSet<TEntity> set)
        {
            // The wrapped set must exist; every call below delegates to it.
            AssertionHelper.NotNull(set, "set");

            this.set = set;
        }

        #region Public Methods

        /// <summary>
        /// <see cref="IWrappedDbSet{TEntity}.Attach"/>
        /// </summary>
        public TEntity Attach(TEntity entity)
        {
            AssertionHelper.NotNull(entity, "entity");

            return this.set.Attach(entity);
        }

        /// <summary>
        /// <see cref="IWrappedDbSet{TEntity}.Add"/>
        /// </summary>
        public TEntity Add(TEntity entity)
        {
            AssertionHelper.NotNull(entity, "entity");

            return this.set.Add(entity);
        }

        /// <summary>
        /// <see cref="IWrappedDbSet{TEntity}.Remove"/>
        /// </summary>
        public TEntity Remove(TEntity entity)
        {
            AssertionHelper.NotNull(entity, "entity");

            return this.set.Remove(entity);
        }

        /// <summary>
        /// <see cref="IWrappedDbSet{TEntity}.QueryAsync{TResult}(Func{IQueryable{TEntity}, Task{TResult}})"/>
        /// </summary>
        public Task<TResult> QueryAsync<TResult>(Func<IQueryable<TEntity>, Task<TResult>> queryFunc)
        {
            AssertionHelper.NotNull(queryFunc, "queryFunc");

            // Exceptions from the caller's query are wrapped like other database errors; the set
            // is handed over unmaterialized so the query runs in the database.
            return DatabaseExceptionHelper.WrapQueryOrUpdateAsync(() => queryFunc(this.set));
        }

        /// <summary>
        /// <see cref="IWrappedDbSet{TEntity}.QueryAsync(Func{IQueryable{TEntity}, IQueryable{TEntity}}, CancellationToken)"/>
        /// </summary>
        public Task<List<TEntity>> QueryAsync(Func<IQueryable<TEntity>, IQueryable<TEntity>> queryFunc, CancellationToken cancellationToken)
        {
            // The caller's query is composed onto the set and run with ToListAsync, so the whole
            // result is loaded into memory.
            return DatabaseExceptionHelper.WrapQueryOrUpdateAsync(() => queryFunc(this.set).ToListAsync(cancellationToken));
        }

        #endregion
    }
}
