using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Mobile.Session
{
    /// <summary>
    /// Session license enforcement policy that limits the number of active
    /// sessions to a licensed session count.
    /// </summary>
    public abstract class AbstractLimitedSessionLicenseEnforcementPolicy : IUserServicesSessionLicenseEnforcementPolicy
    {
        /// <summary>
        /// Init-only sense to enforce immutability after construction.
        /// </summary>
        /// <remarks>
        /// Init-only sense to eliminate the need for defensive copies and
        /// simplify future refactoring into a proper value object.
        /// </remarks>
        protected AbstractLimitedSessionLicenseEnforcementPolicy(Int32 licensedSessionCount)
        {
            // The lower bound of 1 rules out a zero or negative licence. A count of 0 would make
            // every session unlicensed.
            AssertionHelper.InRange(1, Int32.MaxValue, licensedSessionCount, "licensedSessionCount");
            LicensedSessionCount = licensedSessionCount;
        }

        /// <summary>
        /// Gets the number of sessions the system is licensed for.
        /// </summary>
        protected Int32 LicensedSessionCount { get; }

        /// <inheritdoc />
        public async Task<SessionLicenseStatus> GetSessionLicenseStatusAsync()
        {
            // The count is read once, and that one value feeds both the comparison and the reason
            // text, so the message always matches the decision.
            Int32 currentActiveSessionCount = await GetCurrentActiveSessionCountAsync();
            // The limit is inclusive. With 5 licensed sessions, 5 active sessions are licensed and
            // 6 are not.
            return (currentActiveSessionCount <= LicensedSessionCount) 
                       ? new SessionLicenseStatus(true, GetLicensedReason(currentActiveSessionCount))
                       : new SessionLicenseStatus(false, GetUnlicensedReason(currentActiveSessionCount));
        }

        /// <summary>
        /// Get the current active session count.
        /// </summary>
        protected abstract Task<Int32> GetCurrentActiveSessionCountAsync();

        /// <summary>
        /// Get the licensed reason to return from <see cref="GetSessionLicenseStatusAsync"/>.
        /// </summary>
        protected abstract String GetLicensedReason(Int32 activeSessionCount);

        /// <summary>
        /// Get the unlicensed reason to return from <see cref="GetSessionLicenseStatusAsync"/>.
        /// </summary>
        protected abstract String GetUnlicensedReason(Int32 activeSessionCount);
    }
}
