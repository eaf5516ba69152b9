namespace CaldaVex.Core.FrontEnd.UserServices {

  using CaldaVex.Core.Common.Runtime;
  using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;
  using System;

  public sealed class SessionLicenseStatus {

    /* Constructor */
    public SessionLicenseStatus(Boolean activeSessionsAreLicensed, String reason) {
      // Reason may be empty but never null.
      AssertionHelper.NotNull(reason, nameof(reason));
      ActiveSessionsAreLicensed = activeSessionsAreLicensed;
      Reason = reason;
    }

    /* Properties */
    /// <remarks>
    /// Whether all sessions that were active before the last updated count of licensed devices remain valid. True if active sessions remain valid and can be utilized. False if not.
    /// </remarks>
    public Boolean ActiveSessionsAreLicensed { get; }

    /// <remarks>
    /// An optional reason that an administrator may be able to modify in order to license their system properly.
    /// </remarks>
    public String Reason { get; }

    /* ToString Method */
    public override String ToString() => $"[Session License Status: Active Sessions Are Licensed='{ActiveSessionsAreLicensed}', Reason='{Reason}']";
  }
}
