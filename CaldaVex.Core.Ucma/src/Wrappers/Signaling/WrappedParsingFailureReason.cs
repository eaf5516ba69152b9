/*
 * Kinds of SIP message parsing failure: header, body, or other.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    public enum WrappedParsingFailureReason
    {
        BadHeader,

        BadMessageBody,

        Other
    }
}
