using System;
using System.Data.Entity;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Database.EventSourcing
{
	/// <summary>
	/// Represents a base database context that exposes a set of stored events.
	/// </summary>
	internal abstract class BaseEventDbContext : AbstractDbContext, IEventDbContext
	{
		/// <summary>
		/// The name of the table that holds the events.
		/// </summary>
		private readonly string tableName;

		/// <summary>
		/// The lazily created set of events.
		/// </summary>
		private readonly Lazy<IWrappedDbSet<EventEntity>> lazyEventEntity;

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseEventDbContext"/> class.
		/// </summary>
		/// <param name="nameOrConnectionString">The name or connection string of the database.</param>
		/// <param name="tableName">The name of the table that holds the events.</param>
		protected BaseEventDbContext(string nameOrConnectionString, string tableName) : base(nameOrConnectionString)
		{
			AssertionHelper.NotNullOrEmpty(nameOrConnectionString, "nameOrConnectionString");
			AssertionHelper.NotNullOrEmpty(tableName, "tableName");

			this.tableName = tableName;
			// The set is created on first use of Events rather than in the constructor, because
			// Set<T> needs the model, and building the model calls OnModelCreating, which reads
			// tableName.
			this.lazyEventEntity = new Lazy<IWrappedDbSet<EventEntity>>(this.CreateEventDbSet);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseEventDbContext"/> class.
		/// </summary>
		/// <param name="tableName">The name of the table that holds the events.</param>
		protected BaseEventDbContext(string tableName)
		{
			// This constructor relies on the base class to resolve the connection, while the event
			// table name is still required.
			AssertionHelper.NotNullOrEmpty(tableName, "tableName");

			this.tableName = tableName;
			this.lazyEventEntity = new Lazy<IWrappedDbSet<EventEntity>>(this.CreateEventDbSet);
		}

		/// <summary>
		/// Gets the set of stored events.
		/// </summary>
		public IWrappedDbSet<EventEntity> Events
		{
			get
			{
				return this.lazyEventEntity.Value;
			}
		}

		/// <summary>
		/// Configures the model of the context.
		/// </summary>
		/// <param name="modelBuilder">The builder that defines the model.</param>
		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			// The table name is supplied per context type, so several contexts can keep separate
			// event tables using the same entity.
			modelBuilder.Configurations.Add(new EventEntityTypeConfiguration(this.tableName));
			base.OnModelCreating(modelBuilder);
		}

		/// <summary>
		/// Creates the wrapped set of events.
		/// </summary>
		/// <returns>The wrapped set of events.</returns>
		private IWrappedDbSet<EventEntity> CreateEventDbSet()
		{
			return new EventDbSet(this.Set<EventEntity>());
		}
	}
}
