using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents a validation rule to ensure that a license collection specifies some form of capacity.
  /// </summary>
  public sealed class LicenseMustSpecifyCapacityValidationRule
    : IValidationRule<LicenseCollection, LicenseValidationErrorCode>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseMustSpecifyCapacityValidationRule" /> class.
    /// </summary>
    /// <param name="effectiveLicensedCapacityCalculator">The effective licensed capacity calculator.</param>
    /// <param name="licenseValidationErrorCode">The license validation error code.</param>
    public LicenseMustSpecifyCapacityValidationRule(IEffectiveLicensedCapacityCalculator effectiveLicensedCapacityCalculator, LicenseValidationErrorCode licenseValidationErrorCode)
    {
      // The calculator is kept and queried on each validation. The error code is a value type, so
      // it is not null-checked.
      AssertionHelper.NotNull(effectiveLicensedCapacityCalculator, "effectiveLicensedCapacityCalculator");

      this.effectiveLicensedCapacityCalculator = effectiveLicensedCapacityCalculator;
      this.licenseValidationErrorCode = licenseValidationErrorCode;
    }

    /// <summary>
    /// Validates the specified data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>
    /// The validation errors.
    /// </returns>
    public IEnumerable<ValidationError<LicenseValidationErrorCode>> Validate(LicenseCollection data)
    {
      AssertionHelper.NotNull(data, "data");

      // Any unlimited license counts as capacity. Otherwise the limited licenses must add up to
      // more than zero.
      EffectiveLicensedCapacity effectiveLicensedCapacity = this.effectiveLicensedCapacityCalculator.GetEffectiveLicensedCapacity(data);
      // A collection with no capacity licenses at all gives a maximum of 0, so it falls through to
      // the error below.
      if (effectiveLicensedCapacity.IsUnlimitedCapacity || effectiveLicensedCapacity.MaximumCapacity > 0)
      {
        // Valid collections produce an empty sequence, not null. Callers can enumerate the result
        // directly.
        yield break;
      }

      // Because this is an iterator, nothing here runs until the caller enumerates the result,
      // including the null check on data.
      yield return new ValidationError<LicenseValidationErrorCode>(this.licenseValidationErrorCode, "The license collection does not specify a licensed capacity.");
    }

    /// <summary>
    /// The effective licensed capacity calculator.
    /// </summary>
    private readonly IEffectiveLicensedCapacityCalculator effectiveLicensedCapacityCalculator;

    /// <summary>
    /// The license validation error code.
    /// </summary>
    private readonly LicenseValidationErrorCode licenseValidationErrorCode;
  }
}
