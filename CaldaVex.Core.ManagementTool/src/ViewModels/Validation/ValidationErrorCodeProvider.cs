using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Validation
{
  /// <summary>
  /// Provides the error code for a validation error of a supported error type.
  /// </summary>
  /// <typeparam name="TErrorCode">The supported validation error type. Specifies the error code type of the supported validation errors.</typeparam>
  internal sealed class ValidationErrorCodeProvider<TErrorCode> : IValidationErrorCodeProvider
  {
    /// <inheritdoc/>
    public bool CanGetErrorCode(IValidationError validationError)
    {
      AssertionHelper.NotNull(validationError, nameof(validationError));

      // Only an exact ValidationError<TErrorCode> matches; an error carrying a different code type
      // is rejected even if the code values would convert.
      return validationError is ValidationError<TErrorCode>;
    }

    /// <inheritdoc/>
    public Enum GetErrorCode(IValidationError validationError)
    {
      AssertionHelper.NotNull(validationError, nameof(validationError));

      if (!CanGetErrorCode(validationError))
      {
        throw new ArgumentException($"Cannot get validation error code for validation error '{validationError}'.", nameof(validationError));
      }

      // When TErrorCode is not an enum type the "as" cast yields null, so callers can receive a
      // null code even though CanGetErrorCode returned true.
      return ((ValidationError<TErrorCode>)validationError).ErrorCode as Enum;
    }
  }
}
