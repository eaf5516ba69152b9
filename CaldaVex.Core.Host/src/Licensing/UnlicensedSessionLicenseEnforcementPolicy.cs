namespace CaldaVex.Core.Host.Licensing
{
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices;

    /// <summary>
    ///     The session licence policy of a module whose licence gives no capacity (or could not be verified): no
    ///     session is licensed.
    /// </summary>
    internal sealed class UnlicensedSessionLicenseEnforcementPolicy : IUserServicesSessionLicenseEnforcementPolicy
    {
        private readonly string reason;

        public UnlicensedSessionLicenseEnforcementPolicy(string reason)
        {
            AssertionHelper.NotNull(reason, nameof(reason));
            this.reason = reason;
        }

        public Task<SessionLicenseStatus> GetSessionLicenseStatusAsync()
        {
            return Task.FromResult(new SessionLicenseStatus(false, this.reason));
        }

        public override string ToString()
        {
            return string.Format("[Unlicensed Session License Enforcement Policy: Reason='{0}']", this.reason);
        }
    }
}
