namespace CaldaVex.Core.Host.Licensing
{
    using System;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.Mobile.Session;
    using CaldaVex.Core.FrontEnd.UserServices;

    /// <summary>
    ///     Licenses active sessions up to the licensed device capacity, counting the active sessions through the
    ///     pool manager (so across the pool when pooling is on).
    /// </summary>
    internal sealed class LimitedSessionLicenseEnforcementPolicy : AbstractLimitedSessionLicenseEnforcementPolicy
    {
        private readonly IPoolManager poolManager;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LimitedSessionLicenseEnforcementPolicy" /> class.
        /// </summary>
        /// <param name="licensedSessionCount">The licensed device capacity.</param>
        /// <param name="poolManager">The pool manager that counts the active sessions.</param>
        public LimitedSessionLicenseEnforcementPolicy(int licensedSessionCount, IPoolManager poolManager)
            : base(licensedSessionCount)
        {
            AssertionHelper.NotNull(poolManager, nameof(poolManager));
            this.poolManager = poolManager;
        }

        public override string ToString()
        {
            return string.Format("[Limited Session License Enforcement Policy: Licensed Session Count='{0}']", LicensedSessionCount);
        }

        protected override Task<int> GetCurrentActiveSessionCountAsync()
        {
            return this.poolManager.GetActiveSessionsCountAsync();
        }

        protected override String GetLicensedReason(int activeSessionCount)
        {
            return string.Format("'{0}' active sessions are within the licensed capacity of '{1}'.", activeSessionCount, LicensedSessionCount);
        }

        protected override String GetUnlicensedReason(int activeSessionCount)
        {
            return string.Format("'{0}' active sessions exceed the licensed capacity of '{1}'.", activeSessionCount, LicensedSessionCount);
        }
    }
}
