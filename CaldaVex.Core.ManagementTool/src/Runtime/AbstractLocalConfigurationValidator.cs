/*
 * Checks a LocalConfiguration for required values using one rule per value. Each rule returns a
 * single error when its value is missing and an empty sequence otherwise.
 * AbstractLocalConfigurationValidator gives the DataValidator base a fixed list of five common
 * rules, followed by any rules a subclass adds. The debug variant adds none, so the host Windows
 * service name rule runs only when a subclass supplies it.
 */
namespace CaldaVex.Core.ManagementTool.Runtime;


using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime.Validation;

/// <summary>
/// This rule fails only on a null or empty identifier; a whitespace value such as " " passes,
/// because only string.IsNullOrEmpty is tested.
/// </summary>
internal sealed class ApplicationIdentifierMustBeSuppliedValidationRule : IValidationRule<LocalConfiguration, LocalConfigurationValidationErrorCode>
{
    public IEnumerable<ValidationError<LocalConfigurationValidationErrorCode>> Validate(LocalConfiguration data)
    {
        Common.Runtime.AssertionHelper.NotNull(data, nameof(data));

        if (string.IsNullOrEmpty(data.ApplicationIdentifier))
        {
            // A failing rule yields exactly one error carrying its code and message, and a passing
            // rule yields an empty sequence rather than null, so the results of all rules can be
            // combined without null checks.
            return
                Common.Utilities.EnumerableUtilities.ToEnumerable(
                    new ValidationError<LocalConfigurationValidationErrorCode>(LocalConfigurationValidationErrorCode.ApplicationIdentifierNotSpecified, "The application identifier is not specified."));
        }

        return Enumerable.Empty<ValidationError<LocalConfigurationValidationErrorCode>>();
    }
}

/// <summary>
/// With no extra rules, this validator checks only the five common rules, so a missing host Windows
/// service name is accepted.
/// </summary>
internal sealed class DebugLocalConfigurationValidator : AbstractLocalConfigurationValidator
{
    internal DebugLocalConfigurationValidator()
        : base(Enumerable.Empty<IValidationRule<LocalConfiguration, LocalConfigurationValidationErrorCode>>())
    {
    }
}

internal abstract class AbstractLocalConfigurationValidator : DataValidator<LocalConfiguration, LocalConfigurationValidationErrorCode>
{
    /// <summary>
    /// The common rules come first and the subclass rules follow. GetValidationRules is an iterator
    /// and Concat is lazy, so new instances of the common rules are created each time the base
    /// enumerates the combined sequence.
    /// </summary>
    internal AbstractLocalConfigurationValidator(IEnumerable<IValidationRule<LocalConfiguration, LocalConfigurationValidationErrorCode>> additionalValidationRules)
        : base(GetValidationRules().Concat(additionalValidationRules))
    { 
    }

    /// <summary>
    /// The rules are yielded in this fixed order, which is the order they appear in the combined
    /// sequence passed to the base.
    /// </summary>
    private static IEnumerable<IValidationRule<LocalConfiguration, LocalConfigurationValidationErrorCode>> GetValidationRules()
    {
        yield return new HostServiceInstallationDirectoryPathMustBeSuppliedValidationRule();
        yield return new HostServiceExectablePathMustBeSuppliedValidationRule();
        yield return new ProductNameMustBeSuppliedValidationRule();
        yield return new EnabledModulesMustBeSuppliedValidationRule();
        yield return new ApplicationIdentifierMustBeSuppliedValidationRule();
    }
}

/// <summary>
/// This rule fails when the module list is null or has no elements. The reader produces an empty
/// list when every configured name is unknown, so a value such as "foo,bar" is rejected here as
/// well.
/// </summary>
internal sealed class EnabledModulesMustBeSuppliedValidationRule : IValidationRule<LocalConfiguration, LocalConfigurationValidationErrorCode>
{
    public IEnumerable<ValidationError<LocalConfigurationValidationErrorCode>> Validate(LocalConfiguration data)
    {
        Common.Runtime.AssertionHelper.NotNull(data, nameof(data));

        // Any() stops after the first element, so a long or lazy sequence is not fully enumerated.
        if (data.EnabledModules == null || !data.EnabledModules.Any())
        {
            return
                Common.Utilities.EnumerableUtilities.ToEnumerable(
                    new ValidationError<LocalConfigurationValidationErrorCode>(LocalConfigurationValidationErrorCode.EnabledModulesNotSpecified, "The enabled modules are not specified."));
        }

        return Enumerable.Empty<ValidationError<LocalConfigurationValidationErrorCode>>();
    }
}

/// <summary>
/// The reader derives this path from the installation directory. When the directory is missing,
/// this rule and the directory rule both report an error.
/// </summary>
internal sealed class HostServiceExectablePathMustBeSuppliedValidationRule : IValidationRule<LocalConfiguration, LocalConfigurationValidationErrorCode>
{
    public IEnumerable<ValidationError<LocalConfigurationValidationErrorCode>> Validate(LocalConfiguration data)
    {
        Common.Runtime.AssertionHelper.NotNull(data, nameof(data));

        if (string.IsNullOrEmpty(data.HostServiceExecutablePath))
        {
            return
                Common.Utilities.EnumerableUtilities.ToEnumerable(
                    new ValidationError<LocalConfigurationValidationErrorCode>(LocalConfigurationValidationErrorCode.HostExecutablePathNotSpecified, "The host service executable path is not specified."));
        }

        return Enumerable.Empty<ValidationError<LocalConfigurationValidationErrorCode>>();
    }
}

internal sealed class HostServiceInstallationDirectoryPathMustBeSuppliedValidationRule : IValidationRule<LocalConfiguration, LocalConfigurationValidationErrorCode>
{
    public IEnumerable<ValidationError<LocalConfigurationValidationErrorCode>> Validate(LocalConfiguration data)
    {
        Common.Runtime.AssertionHelper.NotNull(data, nameof(data));

        if (string.IsNullOrEmpty(data.HostServiceInstallationDirectoryPath))
        {
            return
                Common.Utilities.EnumerableUtilities.ToEnumerable(
                    new ValidationError<LocalConfigurationValidationErrorCode>(LocalConfigurationValidationErrorCode.HostInstallationDirectoryPathNotSpecified, "The host service installation directory path is not specified."));
        }

        return Enumerable.Empty<ValidationError<LocalConfigurationValidationErrorCode>>();
    }
}

/// <summary>
/// This rule is not in the common list. ReleaseLocalConfigurationValidator adds it, which makes the
/// service name required only in release validation.
/// </summary>
internal sealed class HostWindowsServiceNameMustBeSuppliedValidationRule : IValidationRule<LocalConfiguration, LocalConfigurationValidationErrorCode>
{
    public IEnumerable<ValidationError<LocalConfigurationValidationErrorCode>> Validate(LocalConfiguration data)
    {
        Common.Runtime.AssertionHelper.NotNull(data, nameof(data));

        if (string.IsNullOrEmpty(data.HostWindowsServiceName))
        {
            return
                Common.Utilities.EnumerableUtilities.ToEnumerable(
                    new ValidationError<LocalConfigurationValidationErrorCode>(LocalConfigurationValidationErrorCode.HostWindowsServiceNameNotSpecified, "The Host Windows service name is not specified."));
        }

        return Enumerable.Empty<ValidationError<LocalConfigurationValidationErrorCode>>();
    }
}

internal sealed class ProductNameMustBeSuppliedValidationRule : IValidationRule<LocalConfiguration, LocalConfigurationValidationErrorCode>
{
    public IEnumerable<ValidationError<LocalConfigurationValidationErrorCode>> Validate(LocalConfiguration data)
    {
        Common.Runtime.AssertionHelper.NotNull(data, nameof(data));

        if (string.IsNullOrEmpty(data.ProductName))
        {
            return
                Common.Utilities.EnumerableUtilities.ToEnumerable(
                    new ValidationError<LocalConfigurationValidationErrorCode>(LocalConfigurationValidationErrorCode.ProductNameNotSpecified, "The product name is not specified."));
        }

        return Enumerable.Empty<ValidationError<LocalConfigurationValidationErrorCode>>();
    }
}
