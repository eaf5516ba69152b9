namespace CaldaVex.Core.Tests.HostData
{
    using System;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Linq;

    using CaldaVex.Core.Host.Data.Aliases.Migrations;
    using CaldaVex.Core.Host.Data.Database.EventSourcing;
    using CaldaVex.Core.Host.Data.Pooling;
    using Xunit;

    /// <summary>
    ///     The management tool's script job for both databases: each migration's model resource loads, matches the
    ///     model of the code (a mismatch stops the script), and the script creates every column the entities map.
    ///     Scripting from the empty database needs no server (none runs on this machine).
    /// </summary>
    public sealed class MigrationScriptTests
    {
        [Theory]
        [InlineData("CaldaVex.Core.Host.Data.Aliases.Migrations.Configuration", "GroupAliasEvents", new[] { typeof(EventEntity) })]
        [InlineData("CaldaVex.Core.Host.Data.Pooling.Migrations.MigrationConfiguration", "Sessions", new[] { typeof(ServerInstance), typeof(Session) })]
        public void InstallScriptCreatesTheColumnsTheEntitiesMap(string configurationType, string table, Type[] entities)
        {
            var configuration = (DbMigrationsConfiguration)Activator.CreateInstance(typeof(Initial).Assembly.GetType(configurationType), true);
            configuration.TargetDatabase = new DbConnectionInfo("Data Source=localhost;Initial Catalog=Model;Integrated Security=True;Connect Timeout=1", "System.Data.SqlClient");

            var script = new MigratorScriptingDecorator(new DbMigrator(configuration)).ScriptUpdate("0", null);

            Assert.Contains("CREATE TABLE [dbo].[" + table + "]", script);
            Assert.All(entities.SelectMany(e => e.GetProperties()), p => Assert.Contains("[" + p.Name + "] [", script));
        }
    }
}
