using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Licensing
{
    /// <summary>
    /// A base class for limited capacity server licenses.
    /// </summary>
    public abstract class BaseLimitedCapacityLicense : ILimitedCapacityLicense
    {
        /// <summary>
        /// The constructor of the <see cref="BaseLimitedCapacityLicense" /> class.
        /// </summary>
        /// <param name="licensedCapacity">The maximum server capacity allowed by this license.</param>
        protected BaseLimitedCapacityLicense(int licensedCapacity)
        {
            // Capacity must be at least one; zero or negative values are rejected.
            AssertionHelper.InRange(1, int.MaxValue, licensedCapacity, "licensedCapacity");

            this.LicensedCapacity = licensedCapacity;
        }

        #region Properties

        /// <summary>
        /// <see cref="ILimitedCapacityLicense.LicensedCapacity" />
        /// </summary>
        public int LicensedCapacity { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// <see cref="ILicense.Equals(ILicense)" />
        /// </summary>
        public virtual bool Equals(ILicense other)
        {
            var limitedCapacityLicense = other as BaseLimitedCapacityLicense;
            // Licenses are equal when both derive from this class and share a capacity, even if
            // their concrete types differ.
            return limitedCapacityLicense != null && limitedCapacityLicense.LicensedCapacity == this.LicensedCapacity;
        }

        /// <summary>
        /// <see cref="System.Object.Equals(object)" />
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as ILicense);
        }

        /// <summary>
        /// <see cref="System.Object.GetHashCode()" />
        /// </summary>
        public override int GetHashCode()
        {
            // The capacity is the hash, consistent with equality comparing only capacity.
            return this.LicensedCapacity;
        }

        #endregion
    }
}
