/*
 * Formats error codes of any enum type; CanFormat tells whether Format handles a given code.
 */
using System;

namespace CaldaVex.Core.ManagementTool.ViewModels.Validation
{
    internal interface IValidationErrorCodeFormatter
    {
        bool CanFormat(Enum validationErrorCode);
        string Format(Enum validationErrorCode);
    }
}
