namespace CaldaVex.Core.Common.Api.Push
{
    /// <summary>
    /// The token that push notifications for one device are addressed with.
    /// </summary>
    public interface IDevicePushToken
    {
        /// <summary>
        /// Gets the token.
        /// </summary>
        string PushToken { get; }
    }
}
