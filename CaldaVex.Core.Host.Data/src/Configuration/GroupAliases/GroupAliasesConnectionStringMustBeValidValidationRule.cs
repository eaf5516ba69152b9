using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.GroupAliases
{
    /// <summary>
    /// Defines a <see cref="IValidationRule{TData,TError}"/> implementation that validates that a supplied
    /// group aliases database connection string is not empty and is valid.
    /// </summary>
    public sealed class GroupAliasesConnectionStringMustBeValidValidationRule : BaseConnectionStringMustBeValidValidationRule<IReadOnlyGroupAliasesConfiguration, GroupAliasesValidationErrorCode>
    {
        #region Fields

        /// <summary>
        /// These are static instances, so every failure of this rule returns the same error
        /// objects.
        /// </summary>
        private static readonly ValidationError<GroupAliasesValidationErrorCode> InvalidFormatValidationError = new ValidationError<GroupAliasesValidationErrorCode>(GroupAliasesValidationErrorCode.GroupAliasesDatabaseConnectionStringInvalid, "The group aliases connection string is in an invalid format.");
        private static readonly ValidationError<GroupAliasesValidationErrorCode> EmptyValidationError = new ValidationError<GroupAliasesValidationErrorCode>(GroupAliasesValidationErrorCode.GroupAliasesDatabaseConnectionStringNotSpecified, "The group aliases connection string must be supplied.");
        #endregion

        #region BaseConnectionStringMustBeValidValidationRule overrides

        /// <summary>
        /// Gets the connection string format error.
        /// <para>This message may be used in the operations result in a failure.</para>
        /// </summary>
        /// <value>
        /// The connection string format error.
        /// </value>
        protected override ValidationError<GroupAliasesValidationErrorCode> InvalidDatabaseConnectionStringError => InvalidFormatValidationError;

        /// <summary>
        /// Gets the connection string empty message.
        /// <para>This message may be used in the operations result in a failure.</para>
        /// </summary>
        /// <value>
        /// The database connection string empty error.
        /// </value>
        protected override ValidationError<GroupAliasesValidationErrorCode> EmptyDatabaseConnectionStringError => EmptyValidationError;

        /// <summary>
        /// Gets the database connection string from the data being validated.
        /// </summary>
        /// <param name="data">The data from which to get the database connection string from.</param>
        /// <returns>
        /// The database connection string.
        /// </returns>
        protected override string GetDatabaseConnectionString(IReadOnlyGroupAliasesConfiguration data)
        {
            // The value is returned unchanged, including null. Empty and format handling are left
            // to the base class.
            return data.DatabaseConnectionString;
        }

        /// <summary>
        /// Determines if a connection is needed to be set.
        /// </summary>
        /// <param name="data">The data being validated.</param>
        /// <returns>
        /// <c>true</c>, if database connection is required, <c>false</c> otherwise.
        /// </returns>
        protected override bool IsDatabaseConnectionApplicable(IReadOnlyGroupAliasesConfiguration data)
        {
            // Only the alias flag is checked here. Module support and group chat are checked by
            // the validator before it adds this rule.
            return data.AreGroupAliasesEnabled;
        }
        #endregion
    }
}
