using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Runtime.Validation
{
    /// <summary>
    /// Thrown when data fails validation; the message lists the errors found.
    /// </summary>
    /// <typeparam name="TErrorCode">The type of the error codes.</typeparam>
    [Serializable]
    public class ValidationException<TErrorCode> : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationException{TErrorCode}"/> class.
        /// </summary>
        /// <param name="dataDescription">Describes the data that failed validation.</param>
        /// <param name="validationErrors">The errors found.</param>
        public ValidationException(string dataDescription, IEnumerable<ValidationError<TErrorCode>> validationErrors)
            : base(CreateMessage(dataDescription, validationErrors))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationException{TErrorCode}"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected ValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        private static string CreateMessage(string dataDescription, IEnumerable<ValidationError<TErrorCode>> validationErrors)
        {
            return "The data of '" + dataDescription + "' is not valid. Validation errors: " + string.Join(", ", (validationErrors ?? Enumerable.Empty<ValidationError<TErrorCode>>()).Select(e => e.ErrorCode + ": " + e.ErrorMessage)) + ".";
        }
    }
}
