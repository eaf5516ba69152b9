using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Common.Runtime.Validation
{
    /// <summary>
    /// Validates data against a set of rules: the errors of every rule, in the order of the rules.
    /// </summary>
    /// <typeparam name="TData">The type of the data.</typeparam>
    /// <typeparam name="TErrorCode">The type of the error codes that the rules report.</typeparam>
    public class DataValidator<TData, TErrorCode> : IDataValidator<TData, TErrorCode>
    {
        private readonly IList<IValidationRule<TData, TErrorCode>> validationRules;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataValidator{TData, TErrorCode}"/> class.
        /// </summary>
        /// <param name="validationRules">The rules; enumerated once, here.</param>
        public DataValidator(IEnumerable<IValidationRule<TData, TErrorCode>> validationRules)
        {
            AssertionHelper.NotNull(validationRules, nameof(validationRules));

            this.validationRules = validationRules.ToList();
        }

        /// <inheritdoc/>
        public virtual IEnumerable<ValidationError<TErrorCode>> Validate(TData data)
        {
            // Evaluated at once, so that the rules run once however often the result is enumerated.
            return validationRules.SelectMany(rule => rule.Validate(data) ?? Enumerable.Empty<ValidationError<TErrorCode>>()).ToList();
        }

        public override string ToString()
        {
            return "[Data Validator: Validation Rules='" + string.Join(", ", validationRules) + "']";
        }
    }
}
