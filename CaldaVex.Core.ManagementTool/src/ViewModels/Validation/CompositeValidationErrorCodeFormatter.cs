/*
 * Combines several error code formatters behind one IValidationErrorCodeFormatter. A code can be
 * formatted if any inner formatter accepts it, and the first inner formatter in enumeration order
 * that accepts it produces the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels.Validation
{
    internal sealed class CompositeValidationErrorCodeFormatter : IValidationErrorCodeFormatter
    {
        private readonly IEnumerable<IValidationErrorCodeFormatter> errorCodeFormatters;

        public CompositeValidationErrorCodeFormatter(IEnumerable<IValidationErrorCodeFormatter> errorCodeFormatters)
        {
            AssertionHelper.NotNull(errorCodeFormatters, nameof(errorCodeFormatters));
            this.errorCodeFormatters = errorCodeFormatters;
        }

        public bool CanFormat(Enum validationErrorCode)
        {
            AssertionHelper.NotNull(validationErrorCode, nameof(validationErrorCode));
            // With an empty formatter sequence this returns false, so Format throws
            // ArgumentException for every code.
            return errorCodeFormatters.Any(formatter => formatter.CanFormat(validationErrorCode));
        }

        public string Format(Enum validationErrorCode)
        {
            AssertionHelper.NotNull(validationErrorCode, nameof(validationErrorCode));
            if (!CanFormat(validationErrorCode))
                throw new ArgumentException($"Cannot format validation error code '{validationErrorCode}'.", nameof(validationErrorCode));

            // When two formatters accept the same code, the earlier one in the sequence wins. The
            // sequence is enumerated again here after CanFormat.
            var matchingFormatter = errorCodeFormatters.First(formatter => formatter.CanFormat(validationErrorCode));
            return matchingFormatter.Format(validationErrorCode);
        }
    }
}
