/*
 * Named integer response codes 415 and 603, usable as constant case labels.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public static class WrappedResponseCode
    {
        public const int UnsupportedMediaType = 415;
        public const int RemoteRejected = 603;
    }
}
