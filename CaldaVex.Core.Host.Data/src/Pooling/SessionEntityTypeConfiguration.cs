using System.Data.Entity.ModelConfiguration;

namespace CaldaVex.Core.Host.Data.Pooling
{
    /// <summary>
    /// An implementation of <see cref="EntityTypeConfiguration{TEntityType}"/> used to configure a <see cref="Session"/> entity.
    /// </summary>
    internal sealed class SessionEntityTypeConfiguration : EntityTypeConfiguration<Session>
    {
        /// <summary>
        /// The constructor of the <see cref="SessionEntityTypeConfiguration"/> class.
        /// </summary>
        public SessionEntityTypeConfiguration()
        {
            // SessionId is the primary key, stored as a string of at most 128 characters by the
            // initial migration.
            this.HasKey(session => session.SessionId);
            this.Property(session => session.DeviceId)
                .IsRequired();
            this.Property(session => session.StartedAt)
                .IsRequired();
            // Marking State as a concurrency token makes an update fail when another instance
            // changed the state since this row was read.
            this.Property(session => session.State)
                .IsRequired()
                .IsConcurrencyToken();
            this.Property(session => session.ServerInstanceId)
                .IsRequired();
            this.Property(session => session.PushToken)
                .IsOptional();
            this.ToTable("Sessions");
        }
    }
}
