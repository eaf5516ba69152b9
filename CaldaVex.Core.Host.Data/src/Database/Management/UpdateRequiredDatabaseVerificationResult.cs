using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Database.Management
{
    /// <summary>
    /// Represents the result which indicates that the core database needs to be updated.
    /// </summary>
    public sealed class UpdateRequiredDatabaseVerificationResult
        : IDatabaseVerificationResult
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="UpdateRequiredDatabaseVerificationResult"/> class.
        /// </summary>
        /// <param name="requiredMigrationIdentifiers">The collection of required migration identifiers.</param>
        public UpdateRequiredDatabaseVerificationResult(
            IEnumerable<string> requiredMigrationIdentifiers)
        {
            // The identifiers are held as given and not copied. A lazy sequence is enumerated
            // again on every read, including each call to ToString.
            AssertionHelper.NotNull(requiredMigrationIdentifiers, nameof(requiredMigrationIdentifiers));

            this.RequiredMigrationIdentifiers = requiredMigrationIdentifiers;
        }

        /// <summary>
        /// Gets the collection of required migration identifiers.
        /// </summary>
        public IEnumerable<string> RequiredMigrationIdentifiers { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Joins the identifiers with "','" inside the outer quotes. For "a" and "b" this
            // prints 'a','b'; an empty collection prints ''.
            return $"[Update Required Database Verification Result: Required Migration Identifiers='{String.Join("','", this.RequiredMigrationIdentifiers)}']";
        }
    }
}
