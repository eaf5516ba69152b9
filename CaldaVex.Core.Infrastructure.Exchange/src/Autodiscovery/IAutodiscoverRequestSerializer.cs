namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Serializes Autodiscover user settings requests.
    /// </summary>
    public interface IAutodiscoverRequestSerializer
    {
        /// <summary>
        /// Serializes a user settings request for the given email address to the given Autodiscover URL.
        /// </summary>
        string SerializeRequest(string emailAddress, string autodiscoverUrl);
    }
}
