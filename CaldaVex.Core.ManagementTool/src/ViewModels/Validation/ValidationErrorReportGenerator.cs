/*
 * Builds the text shown for a validation error. The provider turns the error into an error code,
 * and the formatter turns that code into text. The error's own ErrorMessage is used whenever
 * either step gives nothing.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Validation
{
  internal sealed class ValidationErrorReportGenerator : IValidationErrorReportGenerator
  {
    private readonly IValidationErrorCodeFormatter validationErrorCodeFormatter;
    private readonly IValidationErrorCodeProvider validationErrorCodeProvider;

    public ValidationErrorReportGenerator(
      IValidationErrorCodeProvider validationErrorCodeProvider,
      IValidationErrorCodeFormatter validationErrorCodeFormatter)
    {
      AssertionHelper.NotNull(validationErrorCodeProvider, nameof(validationErrorCodeProvider));
      AssertionHelper.NotNull(validationErrorCodeFormatter, nameof(validationErrorCodeFormatter));

      this.validationErrorCodeProvider = validationErrorCodeProvider;
      this.validationErrorCodeFormatter = validationErrorCodeFormatter;
    }

    public string GetValidationErrorMessage(IValidationError validationError)
    {
      AssertionHelper.NotNull(validationError, nameof(validationError));

      // Errors of a type the provider does not handle fall back to their own message.
      if (!validationErrorCodeProvider.CanGetErrorCode(validationError))
      {
        return validationError.ErrorMessage;
      }

      var errorCode = validationErrorCodeProvider.GetErrorCode(validationError);
      if (!validationErrorCodeFormatter.CanFormat(errorCode))
      {
        return validationError.ErrorMessage;
      }

      // A formatter that accepts the code but returns null also falls back, so the result is null
      // only when ErrorMessage is.
      return validationErrorCodeFormatter.Format(errorCode) ?? validationError.ErrorMessage;
    }
  }
}
