using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// Represents a base validation rule which validates a database connection string which it is given for
    /// validity. A general algorithm is used which can be specialized by inheriting classes.
    /// </summary>
    /// <typeparam name="TConfiguration">The type of database configuration to be validated.</typeparam>
    /// <typeparam name="TValidationErrorCode">The validation error code.</typeparam>
    public abstract class BaseConnectionStringMustBeValidValidationRule<TConfiguration, TValidationErrorCode>
        : IValidationRule<TConfiguration, TValidationErrorCode>
        where TConfiguration : class
    {
        /// <summary>
        /// The error related to an empty database connection string.
        /// </summary>
        protected abstract ValidationError<TValidationErrorCode> EmptyDatabaseConnectionStringError { get; }

        /// <summary>
        /// The error related to an invalid database connection string.
        /// </summary>
        protected abstract ValidationError<TValidationErrorCode> InvalidDatabaseConnectionStringError { get; }

        /// <summary>
        /// Gets the database connection string from the provided database configuration.
        /// </summary>
        /// <param name="data">The data being validated</param>
        protected abstract String GetDatabaseConnectionString(TConfiguration data);

        /// <inheritdoc />
        public IEnumerable<ValidationError<TValidationErrorCode>> Validate(TConfiguration data)
        {
            // Unlike the certificate rules, this method is not an iterator, so a null argument
            // throws as soon as Validate is called.
            AssertionHelper.NotNull(data, nameof(data));

            // Derived rules can override this to skip validation for configurations that use no
            // database. Skipped configurations produce no errors, even if the string is empty.
            if (!this.IsDatabaseConnectionApplicable(data))
            {
                return Enumerable.Empty<ValidationError<TValidationErrorCode>>();
            }

            var connectionString = this.GetDatabaseConnectionString(data);

            // Null and empty strings both give the empty-string error, and no parse is attempted.
            // A string of only whitespace is not caught here and goes on to the parse below.
            if (String.IsNullOrEmpty(connectionString))
            {
                return EnumerableUtilities.ToEnumerable(this.EmptyDatabaseConnectionStringError);
            }

            try
            {
                // The builder is built only to see whether the string parses and is then
                // discarded. No connection is opened, so an unreachable server or wrong
                // credentials still pass.
                new SqlConnectionStringBuilder(connectionString);
            }
            catch (ArgumentException)
            {
                // Each of these three exception types from the builder maps to the same
                // invalid-string error. Any other exception type propagates to the caller.
                return EnumerableUtilities.ToEnumerable(this.InvalidDatabaseConnectionStringError);
            }
            catch (FormatException)
            {
                return EnumerableUtilities.ToEnumerable(this.InvalidDatabaseConnectionStringError);
            }
            catch (KeyNotFoundException)
            {
                return EnumerableUtilities.ToEnumerable(this.InvalidDatabaseConnectionStringError);
            }

            // Reached only when the string parsed without error. At most one error is ever
            // returned.
            return Enumerable.Empty<ValidationError<TValidationErrorCode>>();
        }

        /// <summary>
        /// Indicates whether the database configuration is applicable or not.
        /// </summary>
        /// <param name="data">The data being validated</param>
        protected virtual bool IsDatabaseConnectionApplicable(TConfiguration data)
        {
            return true;
        }
    }
}
