/*
 * Serializable snapshot of a SIP response: sequence number, content type, user agent, request URI,
 * response code and response text. It implements ISerializable directly. The content type is
 * stored as its string form and rebuilt from that string on deserialization.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using System;
  using System.Runtime.Serialization;
  using Common.Runtime;

  [Serializable]
  public sealed class WrappedSipResponseData : ISerializable {
    #region Constructors

    public WrappedSipResponseData(int cseq, System.Net.Mime.ContentType contentType, string userAgent, string requestUri, WrappedSipErrorCode responseCode, string responseText) {
      CSeq = cseq;
      ContentType = contentType;
      UserAgent = userAgent;
      RequestUri = requestUri;
      ResponseCode = responseCode;
      ResponseText = responseText;
    }

    private WrappedSipResponseData(SerializationInfo info, StreamingContext context) {
      AssertionHelper.NotNull(info, "info");

      CSeq = info.GetInt32("CSeq");
      // The content type is parsed back from its header string. A null string here makes the
      // ContentType constructor throw.
      ContentType = new System.Net.Mime.ContentType(info.GetString("ContentType"));
      UserAgent = info.GetString("UserAgent");
      RequestUri = info.GetString("RequestUri");
      ResponseCode = (WrappedSipErrorCode) info.GetInt32("ResponseCode");
      ResponseText = info.GetString("ResponseText");
    }

    #endregion

    #region Properties

    public int CSeq { get; }

    public System.Net.Mime.ContentType ContentType { get; }

    public string UserAgent { get; }

    public string RequestUri { get; }

    public WrappedSipErrorCode ResponseCode { get; }

    public string ResponseText { get; }

    #endregion

    #region Methods

    public override string ToString() {
      // Only the request URI, code and text appear in the summary; the sequence number, content
      // type and user agent are left out.
      return string.Format("[SipResponseData: RequestUri='{0}' ResponseCode='{1}' ResponseText='{2}']", RequestUri, ResponseCode, ResponseText);
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      AssertionHelper.NotNull(info, "info");

      info.AddValue("CSeq", CSeq);
      // ContentType.ToString() gives the header form, which the private constructor parses back
      // into a new ContentType.
      info.AddValue("ContentType", ContentType.ToString());
      info.AddValue("UserAgent", UserAgent);
      info.AddValue("RequestUri", RequestUri);
      info.AddValue("ResponseCode", ResponseCode);
      info.AddValue("ResponseText", ResponseText);
    }

    #endregion
  }
}
