/*
 * Serializable exception with only message and inner-exception constructors; it adds no data of
 * its own.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using System;

  [Serializable]
  public sealed class LicenseComplianceException : Exception {
    public LicenseComplianceException(String message) : base(message) { }

    public LicenseComplianceException(String message, Exception innerException) : base(message, innerException) { }
  }
}
