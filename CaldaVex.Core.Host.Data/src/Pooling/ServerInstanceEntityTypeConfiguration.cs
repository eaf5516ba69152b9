using System.Data.Entity.ModelConfiguration;

namespace CaldaVex.Core.Host.Data.Pooling
{
    /// <summary>
    /// An implementation of <see cref="EntityTypeConfiguration{TEntityType}"/> used to configure a <see cref="ServerInstance"/> entity.
    /// </summary>
    internal sealed class ServerInstanceEntityTypeConfiguration : EntityTypeConfiguration<ServerInstance>
    {
        /// <summary>
        /// The constructor of the <see cref="ServerInstanceEntityTypeConfiguration"/> class.
        /// </summary>
        public ServerInstanceEntityTypeConfiguration()
        {
            // InstanceId is the primary key, limited to 128 characters by the initial migration.
            this.HasKey(model => model.InstanceId);
            this.Property(service => service.MachineName)
                .IsRequired();
            this.Property(service => service.LastCommunicationTime)
                .IsRequired();
            // State as concurrency token: a save fails if another instance changed the state after
            // this row was read.
            this.Property(session => session.State)
                .IsRequired()
                .IsConcurrencyToken();
            this.ToTable("ServerInstances");
        }
    }
}
