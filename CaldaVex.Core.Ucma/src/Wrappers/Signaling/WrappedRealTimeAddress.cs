/*
 * Immutable wrapper for an address URI string. Null is rejected, but the string is not validated
 * any further.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling {
  using Common.Runtime;

  public sealed class WrappedRealTimeAddress {
    #region Constructors

    public WrappedRealTimeAddress(string uri) {
      AssertionHelper.NotNull(uri, "uri");

      Uri = uri;
    }

    #endregion

    #region Properties

    public string Uri { get; }

    #endregion
  }
}
