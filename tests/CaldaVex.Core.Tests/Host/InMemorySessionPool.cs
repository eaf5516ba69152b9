namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.Host.Data.Database;
    using CaldaVex.Core.Host.Data.Pooling;

    /// <summary>
    ///     A pool database in memory: every context the factory creates reads and writes the same two tables (no SQL
    ///     Server runs here, and the served in-memory EF6 provider does not know the models' datetime2 columns).
    ///     Setting <see cref="Failure" /> makes every query and save fail as the database would.
    /// </summary>
    internal sealed class InMemorySessionPool : ISessionPoolDbContextFactory
    {
        public List<ServerInstance> ServerInstances { get; } = new List<ServerInstance>();

        public List<Session> Sessions { get; } = new List<Session>();

        public DatabaseOperationFailureReason? Failure { get; set; }

        public ISessionPoolDbContext Create()
        {
            return new Context(this);
        }

        private void ThrowOnFailure()
        {
            if (Failure.HasValue)
            {
                throw new DatabaseOperationException("The pool database failed.", null, Failure.Value);
            }
        }

        private sealed class Context : ISessionPoolDbContext
        {
            private readonly InMemorySessionPool pool;

            public Context(InMemorySessionPool pool)
            {
                this.pool = pool;
                ServerInstances = new Set<ServerInstance>(pool, pool.ServerInstances);
                Sessions = new Set<Session>(pool, pool.Sessions);
            }

            public IWrappedDbSet<ServerInstance> ServerInstances { get; }

            public IWrappedDbSet<Session> Sessions { get; }

            public void OpenConnection() => pool.ThrowOnFailure();

            public Task<int> SaveChangesAsync(CancellationToken cancellationToken)
            {
                pool.ThrowOnFailure();
                return Task.FromResult(0);
            }

            public void Dispose()
            {
            }
        }

        private sealed class Set<T> : IWrappedDbSet<T>
            where T : class
        {
            private readonly InMemorySessionPool pool;

            private readonly List<T> rows;

            public Set(InMemorySessionPool pool, List<T> rows)
            {
                this.pool = pool;
                this.rows = rows;
            }

            public T Attach(T entity) => entity;

            public T Add(T entity)
            {
                rows.Add(entity);
                return entity;
            }

            public T Remove(T entity)
            {
                rows.Remove(entity);
                return entity;
            }

            public Task<TResult> QueryAsync<TResult>(Func<IQueryable<T>, Task<TResult>> queryFunc)
            {
                pool.ThrowOnFailure();
                return queryFunc(new AsyncQuery<T>(rows.ToList()));
            }

            public Task<List<T>> QueryAsync(Func<IQueryable<T>, IQueryable<T>> queryFunc, CancellationToken cancellationToken)
            {
                pool.ThrowOnFailure();
                return Task.FromResult(queryFunc(rows.ToList().AsQueryable()).ToList());
            }
        }

        /// <summary>
        ///     LINQ to objects behind EF6's asynchronous operators (CountAsync, ToListAsync, ...).
        /// </summary>
        private sealed class AsyncQuery<T> : EnumerableQuery<T>, IDbAsyncEnumerable<T>, IQueryable<T>, IDbAsyncQueryProvider
        {
            public AsyncQuery(IEnumerable<T> rows) : base(rows)
            {
            }

            public AsyncQuery(Expression expression) : base(expression)
            {
            }

            IQueryProvider IQueryable.Provider => this;

            public IDbAsyncEnumerator<T> GetAsyncEnumerator() => new AsyncEnumerator(this.AsEnumerable().GetEnumerator());

            IDbAsyncEnumerator IDbAsyncEnumerable.GetAsyncEnumerator() => GetAsyncEnumerator();

            IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression) => new AsyncQuery<TElement>(expression);

            public Task<object> ExecuteAsync(Expression expression, CancellationToken cancellationToken) => Task.FromResult(((IQueryProvider)this).Execute(expression));

            public Task<TResult> ExecuteAsync<TResult>(Expression expression, CancellationToken cancellationToken) => Task.FromResult(((IQueryProvider)this).Execute<TResult>(expression));

            private sealed class AsyncEnumerator : IDbAsyncEnumerator<T>
            {
                private readonly IEnumerator<T> inner;

                public AsyncEnumerator(IEnumerator<T> inner)
                {
                    this.inner = inner;
                }

                public T Current => inner.Current;

                object IDbAsyncEnumerator.Current => Current;

                public Task<bool> MoveNextAsync(CancellationToken cancellationToken) => Task.FromResult(inner.MoveNext());

                public void Dispose() => inner.Dispose();
            }
        }
    }
}
