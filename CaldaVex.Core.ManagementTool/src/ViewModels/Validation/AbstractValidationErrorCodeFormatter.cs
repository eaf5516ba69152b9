/*
 * Adapts a formatter written for one error code type to the untyped IValidationErrorCodeFormatter.
 * CanFormat accepts a code only when it is a TErrorCode, and Format checks this before handing the
 * code to the subclass's typed Format, throwing ArgumentException otherwise.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels.Validation
{
    internal abstract class AbstractValidationErrorCodeFormatter<TErrorCode> : IValidationErrorCodeFormatter
    {
        #region Abstract Methods

        protected abstract string Format(TErrorCode validationErrorCode);
        #endregion

        #region Implementation of IValidationErrorCodeFormatter

        public bool CanFormat(Enum validationErrorCode)
        {
            AssertionHelper.NotNull(validationErrorCode, nameof(validationErrorCode));
            return validationErrorCode is TErrorCode;
        }

        public string Format(Enum validationErrorCode)
        {
            if (!CanFormat(validationErrorCode))
                throw new ArgumentException($"Cannot format validation error code '{validationErrorCode}'.", nameof(validationErrorCode));

            // An Enum cannot be cast straight to a type parameter, so the code is boxed as object
            // first; the CanFormat check above keeps this cast from failing.
            return Format((TErrorCode)(object)validationErrorCode);
        }
        #endregion
    }
}
