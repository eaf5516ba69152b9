using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Common.Runtime.Validation
{
    /// <summary>
    /// Asserts and checks that data is valid by its validator.
    /// </summary>
    public static class ValidityAssertionHelper
    {
        /// <summary>
        /// Asserts that data is valid.
        /// </summary>
        /// <typeparam name="TData">The type of the data.</typeparam>
        /// <typeparam name="TErrorCode">The type of the error codes.</typeparam>
        /// <param name="dataValidator">The validator.</param>
        /// <param name="data">The data.</param>
        /// <param name="dataDescription">Describes the data, for the exception message.</param>
        /// <exception cref="ValidationException{TErrorCode}">Thrown when the validator reports any error.</exception>
        public static void AssertDataValid<TData, TErrorCode>(IDataValidator<TData, TErrorCode> dataValidator, TData data, string dataDescription)
        {
            AssertionHelper.NotNull(dataValidator, nameof(dataValidator));

            List<ValidationError<TErrorCode>> validationErrors = dataValidator.Validate(data).ToList();
            if (validationErrors.Count > 0)
            {
                throw new ValidationException<TErrorCode>(dataDescription, validationErrors);
            }
        }

        /// <summary>
        /// Determines whether data is valid.
        /// </summary>
        /// <typeparam name="TData">The type of the data.</typeparam>
        /// <typeparam name="TErrorCode">The type of the error codes.</typeparam>
        /// <param name="dataValidator">The validator.</param>
        /// <param name="data">The data.</param>
        /// <returns>True when the validator reports no error.</returns>
        public static bool IsDataValid<TData, TErrorCode>(IDataValidator<TData, TErrorCode> dataValidator, TData data)
        {
            AssertionHelper.NotNull(dataValidator, nameof(dataValidator));

            return !dataValidator.Validate(data).Any();
        }
    }
}
