using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Mobile.Session
{
    /// <summary>
    /// Session license enforcement policy that implements an "unlimited" session count.
    /// In this case, this class always reports that a license exists that allows for
    /// an unlimited number of active sessions on all platforms, infinitely, forever.
    /// </summary>
    /// <remarks>
    /// While the concept of a single global "do I have an active session" license may
    /// be preferable and more elegant, the fact is that the entire license model would
    /// need to be redesigned. For now, this is an adequate and expedient way to support
    /// the introduction of distinct desktop and mobile session licenses.
    /// </remarks>
    public sealed class UnlimitedSessionLicenseEnforcementPolicy : IUserServicesSessionLicenseEnforcementPolicy
    {
        /// <inheritdoc />
        public Task<SessionLicenseStatus> GetSessionLicenseStatusAsync()
        {
            // Every call returns the same already completed task, so awaiting it never waits and
            // always yields a licensed status.
            return Result;
        }

        /// <inheritdoc />
        public override String ToString()
        {
            return "[Unlimited Session License Enforcement Policy]";
        }

        /// <summary>
        /// Built once per process, because the status never depends on the number of active
        /// sessions.
        /// </summary>
        private static readonly Task<SessionLicenseStatus> Result
            = Task.FromResult(new SessionLicenseStatus(true, "The system is licensed for an unlimited number of sessions."));
    }
}
