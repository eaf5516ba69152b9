/*
 * Serializable TLS failure carrying a numeric error code, a failure reason, and the remote
 * certificate's subject, issuer and expiry date as strings. Every value is also copied into Data.
 * GetObjectData and the private constructor write and read the values under matching keys.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedTlsFailureException : WrappedRealTimeException {
    #region Constructor

    public WrappedTlsFailureException(string message, Exception innerException, int errorCode, WrappedTlsFailureReason failureReason, string remoteCertificateSubject, string remoteCertificateIssuer, string remoteCertificateExpirationDate)
      : base(message, innerException) {
      ErrorCode = errorCode;
      FailureReason = failureReason;
      RemoteCertificateSubject = remoteCertificateSubject;
      RemoteCertificateIssuer = remoteCertificateIssuer;
      RemoteCertificateExpirationDate = remoteCertificateExpirationDate;

      Data.Add("ErrorCode", ErrorCode);
      Data.Add("FailureReason", FailureReason);
      // Data gets the placeholder "<unknown>" for a missing certificate field while the property
      // keeps null. For example, a null subject shows as "<unknown>" in Data but as null in
      // RemoteCertificateSubject.
      Data.Add("RemoteCertificateSubject", RemoteCertificateSubject ?? "<unknown>");
      Data.Add("RemoteCertificateIssuer", RemoteCertificateIssuer ?? "<unknown>");
      Data.Add("RemoteCertificateExpirationDate", RemoteCertificateExpirationDate ?? "<unknown>");
    }

    private WrappedTlsFailureException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      ErrorCode = info.GetInt32("ErrorCode");
      FailureReason = (WrappedTlsFailureReason)info.GetValue("FailureReason", typeof(WrappedTlsFailureReason));
      RemoteCertificateSubject = info.GetString("RemoteCertificateSubject");
      RemoteCertificateIssuer = info.GetString("RemoteCertificateIssuer");
      // The expiry date is kept as a plain string and never parsed, so its format is whatever the
      // caller supplied.
      RemoteCertificateExpirationDate = info.GetString("RemoteCertificateExpirationDate");
    }

    #endregion

    #region Properties

    public int ErrorCode { get; }

    public WrappedTlsFailureReason FailureReason { get; }

    public string RemoteCertificateSubject { get; }

    public string RemoteCertificateIssuer { get; }

    public string RemoteCertificateExpirationDate { get; }

    #endregion

    #region Methods

    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      base.GetObjectData(info, context);

      AssertionHelper.NotNull(info, "info");

      info.AddValue("ErrorCode", ErrorCode);
      info.AddValue("FailureReason", FailureReason);
      // Nulls are serialized as null rather than as the Data placeholder, so a round trip restores
      // the properties exactly as they were.
      info.AddValue("RemoteCertificateSubject", RemoteCertificateSubject);
      info.AddValue("RemoteCertificateIssuer", RemoteCertificateIssuer);
      info.AddValue("RemoteCertificateExpirationDate", RemoteCertificateExpirationDate);
    }

    #endregion
  }
}
