/*
 * Gets an enum error code from a validation error; CanGetErrorCode tells whether GetErrorCode
 * applies.
 */
using System;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Validation
{
    internal interface IValidationErrorCodeProvider
    {
        bool CanGetErrorCode(IValidationError validationError);
        Enum GetErrorCode(IValidationError validationError);
    }
}
