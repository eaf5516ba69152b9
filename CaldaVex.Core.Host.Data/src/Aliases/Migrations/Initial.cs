/*
 * Defines the first alias schema migration. Up creates dbo.GroupAliasEvents, an event table keyed
 * by an identity GlobalEventId. Down undoes that work in reverse order.
 */
namespace CaldaVex.Core.Host.Data.Aliases.Migrations
{
	using System;
	using System.Data.Entity.Migrations;
	
	public sealed partial class Initial : DbMigration
	{
		public override void Up()
		{
			CreateTable(
				"dbo.GroupAliasEvents",
				c => new
					{
						GlobalEventId = c.Long(nullable: false, identity: true),
						AggregateId = c.String(maxLength: 256),
						EventId = c.Long(nullable: false),
						Timestamp = c.DateTimeOffset(nullable: false, precision: 7),
						EventPayload = c.String(),
						RequestId = c.String(),
						Context = c.String(),
						Version = c.String(),
						UserAgent = c.String(),
					})
				.PrimaryKey(t => t.GlobalEventId)
				.Index(t => new { t.AggregateId, t.EventId }, unique: true);
		}
		
		public override void Down()
		{
			// The index is dropped before its table, which reverses the order used in Up.
			DropIndex("dbo.GroupAliasEvents", new[] { "AggregateId", "EventId" });
			DropTable("dbo.GroupAliasEvents");
		}
	}
}
