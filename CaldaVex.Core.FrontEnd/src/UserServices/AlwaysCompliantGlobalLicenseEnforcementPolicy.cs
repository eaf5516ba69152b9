/*
 * A license enforcement policy that never objects: AssertCompliantAsync returns an already
 * completed task, so awaiting it never throws, and the stateless shared Instance can be reused
 * everywhere.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using System;
  using System.Threading.Tasks;

  public sealed class AlwaysCompliantGlobalLicenseEnforcementPolicy : IGlobalLicenseEnforcementPolicy {

    /* Static Fields */
    public static readonly AlwaysCompliantGlobalLicenseEnforcementPolicy Instance = new AlwaysCompliantGlobalLicenseEnforcementPolicy();

    /* ToString Method */
    public override String ToString() => "[Always Compliant Global License Enforcement Policy]";

    /* AssertCompliantAsync Method */
    public Task AssertCompliantAsync() => Task.CompletedTask;
  }
}
