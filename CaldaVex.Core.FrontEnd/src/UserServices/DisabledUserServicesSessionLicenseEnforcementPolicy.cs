/*
 * A session license policy that always reports active sessions as licensed. The status and its
 * task are built once in a static field, so every call returns the same completed task and object.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using System;
  using System.Threading.Tasks;

  public sealed class DisabledUserServicesSessionLicenseEnforcementPolicy : IUserServicesSessionLicenseEnforcementPolicy {

    /* Private Fields */
    private static readonly Task<SessionLicenseStatus> Result = Task.FromResult(new SessionLicenseStatus(activeSessionsAreLicensed: true, reason: "The system is not licensed per-session."));

    /* GetSessionLicenseStatusAsync Method */
    public Task<SessionLicenseStatus> GetSessionLicenseStatusAsync() => Result;

    /* ToString Method */
    public override String ToString() => "[Disabled Session License Enforcement Policy]";
  }
}
