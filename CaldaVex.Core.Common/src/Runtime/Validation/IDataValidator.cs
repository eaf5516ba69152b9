using System.Collections.Generic;

namespace CaldaVex.Core.Common.Runtime.Validation
{
    /// <summary>
    /// Validates data of a type.
    /// </summary>
    /// <typeparam name="TData">The type of the data.</typeparam>
    /// <typeparam name="TErrorCode">The type of the error codes that the validator reports.</typeparam>
    public interface IDataValidator<in TData, TErrorCode>
    {
        /// <summary>
        /// Validates data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The errors found; empty when the data is valid.</returns>
        IEnumerable<ValidationError<TErrorCode>> Validate(TData data);
    }
}
