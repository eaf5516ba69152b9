using System.Collections.Generic;

namespace CaldaVex.Core.Common.Runtime.Validation
{
    /// <summary>
    /// A rule that data of a type must meet.
    /// </summary>
    /// <typeparam name="TData">The type of the data.</typeparam>
    /// <typeparam name="TErrorCode">The type of the error codes that the rule reports.</typeparam>
    public interface IValidationRule<in TData, TErrorCode>
    {
        /// <summary>
        /// Checks data against the rule.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The errors found; empty (never null) when the data meets the rule.</returns>
        IEnumerable<ValidationError<TErrorCode>> Validate(TData data);
    }
}
