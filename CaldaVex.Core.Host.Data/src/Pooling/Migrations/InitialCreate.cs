/*
 * Defines the first schema migration of the session pool database. Up creates the ServerInstances
 * and Sessions tables, and Down drops them again.
 */
namespace CaldaVex.Core.Host.Data.Pooling.Migrations
{
    using System;
    using System.Data.Entity.Migrations;

    public sealed partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            // The key column InstanceId is limited to 128 characters. MachineName has no length
            // limit. LastCommunicationTime is stored as datetime2 with precision 7, and State is
            // stored as an int.
            CreateTable(
                "dbo.ServerInstances",
                c => new
                    {
                        InstanceId = c.String(nullable: false, maxLength: 128),
                        MachineName = c.String(nullable: false),
                        LastCommunicationTime = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        State = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.InstanceId);
            
            // ServerInstanceId is a required column, but no foreign key to ServerInstances is
            // declared. PushToken is the only column that allows null.
            CreateTable(
                "dbo.Sessions",
                c => new
                    {
                        SessionId = c.String(nullable: false, maxLength: 128),
                        DeviceId = c.String(nullable: false),
                        StartedAt = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        State = c.Int(nullable: false),
                        ServerInstanceId = c.String(nullable: false),
                        PushToken = c.String(),
                    })
                .PrimaryKey(t => t.SessionId);
            
        }
        
        public override void Down()
        {
            // The tables are dropped in the reverse of the order in which Up creates them.
            DropTable("dbo.Sessions");
            DropTable("dbo.ServerInstances");
        }
    }
}
