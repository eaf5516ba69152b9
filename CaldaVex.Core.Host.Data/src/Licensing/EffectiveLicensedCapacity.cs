using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Licensing
{
  /// <summary>
  /// Represents the effective licensed capacity.
  /// </summary>
  public sealed class EffectiveLicensedCapacity
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EffectiveLicensedCapacity" /> class.
    /// </summary>
    /// <param name="maximumCapacity">The maximum capacity.</param>
    public EffectiveLicensedCapacity(int maximumCapacity)
    {
      // Allowed values are 0 through int.MaxValue. An unlimited capacity cannot be built through
      // this constructor.
      AssertionHelper.InRange(int.MaxValue, maximumCapacity, "maximumCapacity");

      this.MaximumCapacity = maximumCapacity;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EffectiveLicensedCapacity" /> class.
    /// </summary>
    /// <remarks>
    /// This constructor represents an unlimited licensed capacity.
    /// </remarks>
    private EffectiveLicensedCapacity()
    {
      // MaximumCapacity stays 0 in the unlimited case. Callers must check IsUnlimitedCapacity
      // first.
      this.IsUnlimitedCapacity = true;
    }

    /// <summary>
    /// Gets the maximum capacity.
    /// </summary>
    /// <value>The maximum capacity.</value>
    public int MaximumCapacity { get; }

    /// <summary>
    /// Gets a value indicating whether the effective licensed capacity is unlimited.
    /// </summary>
    /// <value><c>true</c> if the effective licensed capacity is unlimited; otherwise, <c>false</c>.</value>
    public bool IsUnlimitedCapacity { get; }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return string.Format("[Effective Licensed Capacity: IsUnlimited='{0}', Maximum Capacity='{1}']", this.IsUnlimitedCapacity, this.MaximumCapacity);
    }

    /// <summary>
    /// Gets an unlimited effective licensed capacity.
    /// </summary>
    public static EffectiveLicensedCapacity Unlimited { get; } = new EffectiveLicensedCapacity();
  }
}
