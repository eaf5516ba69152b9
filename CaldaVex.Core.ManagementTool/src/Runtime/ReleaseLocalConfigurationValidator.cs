/*
 * Release validation uses the common rules and also requires the host Windows service name, which
 * the debug validator does not check.
 */
namespace CaldaVex.Core.ManagementTool.Runtime;

using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

internal sealed class ReleaseLocalConfigurationValidator : AbstractLocalConfigurationValidator
{
    /// <summary>
    /// A static field, so every instance of this validator shares the same rule object.
    /// </summary>
    private static readonly IEnumerable<IValidationRule<LocalConfiguration, LocalConfigurationValidationErrorCode>> AdditionalValidationRules = EnumerableUtilities.ToEnumerable(new HostWindowsServiceNameMustBeSuppliedValidationRule());

    internal ReleaseLocalConfigurationValidator()
        : base(AdditionalValidationRules)
    {
    }
}
