using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace CaldaVex.Core.Host.Data.Database.EventSourcing
{
	/// <summary>
	/// Represents the model configuration of <see cref="EventEntity"/>.
	/// </summary>
	internal sealed class EventEntityTypeConfiguration : EntityTypeConfiguration<EventEntity>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EventEntityTypeConfiguration"/> class.
		/// </summary>
		/// <param name="tableName">The name of the table that holds the events.</param>
		public EventEntityTypeConfiguration(string tableName)
		{
			this.HasKey(model => model.GlobalEventId);
			// GlobalEventId is assigned by the database as an identity column, so it is only set
			// after a save.
			this.Property(p => p.GlobalEventId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
			this.Property(p => p.AggregateId).HasMaxLength(256);
			// The unique index on AggregateId and EventId rejects a second event with the same
			// number for one aggregate; such a write fails as UniqueKeyViolated. AggregateId is
			// limited to 256 characters so that it can be part of this index.
			this.HasIndex(model => new { model.AggregateId, model.EventId }).IsUnique();
			this.ToTable(tableName);
		}
	}
}
