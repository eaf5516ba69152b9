/*
 * Produces the message text for a single validation error.
 */
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Validation
{
    internal interface IValidationErrorReportGenerator
    {
        string GetValidationErrorMessage(IValidationError validationError);
    }
}
