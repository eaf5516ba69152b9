/*
 * Describes the operation of installing a new database as a value that carries no data: all
 * instances compare equal to one another and share one hash code.
 */
using System;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    /// <summary>
    ///     Defines a description of an database installation operation to install a new database.
    /// </summary>
    internal sealed class InstallDatabaseOperationDescription
        : IDatabaseInstallationOperationDescription, IEquatable<IDatabaseInstallationOperationDescription>
    {
        /// <summary>
        /// Computed once from the type name, so every instance returns the same hash, which matches
        /// an Equals that treats any two instances as equal.
        /// </summary>
        private static readonly int HashCode = nameof(InstallDatabaseOperationDescription).GetHashCode();

        /// <inheritdoc />
        public bool Equals(IDatabaseInstallationOperationDescription other)
        {
            // Null, and any other description type such as a schema migration, compare as unequal.
            return other is InstallDatabaseOperationDescription;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return this.Equals(obj as IDatabaseInstallationOperationDescription);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCode;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "[Install Database Operation Description]";
        }
    }
}
