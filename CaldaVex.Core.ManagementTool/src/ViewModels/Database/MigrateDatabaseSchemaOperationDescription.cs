using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    /// <summary>
    ///     Defines a description of an database installation operation to migrate the schema
    ///     of an existing database to a specified target migration.
    /// </summary>
    internal sealed class MigrateDatabaseSchemaOperationDescription
        : IDatabaseInstallationOperationDescription, IEquatable<IDatabaseInstallationOperationDescription>
    {
        /// <summary>
        ///     Initialises the description.
        /// </summary>
        /// <param name="targetMigrationId">
        ///     The ID of the target migration.
        /// </param>
        public MigrateDatabaseSchemaOperationDescription(string targetMigrationId)
        {
            // A null or empty ID is rejected, so Equals and GetHashCode below never see a null ID.
            AssertionHelper.NotNullOrEmpty(targetMigrationId, nameof(targetMigrationId));

            this.TargetMigrationId = targetMigrationId;
        }

        /// <summary>
        ///     Gets the ID of the target migration.
        /// </summary>
        public string TargetMigrationId { get; }

        /// <inheritdoc />
        public bool Equals(IDatabaseInstallationOperationDescription other)
        {
            // IDs are compared ordinally, so "V2" and "v2" are different migrations.
            return other is MigrateDatabaseSchemaOperationDescription otherMigrateOperation &&
                this.TargetMigrationId.Equals(otherMigrateOperation.TargetMigrationId, StringComparison.Ordinal);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return this.Equals(obj as IDatabaseInstallationOperationDescription);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The string hash agrees with the ordinal equality above, as equal IDs give equal
            // hashes.
            return this.TargetMigrationId.GetHashCode();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "[Migrate Database Schema Operation Description: TargetMigration ID='" + this.TargetMigrationId +
                "']";
        }
    }
}
