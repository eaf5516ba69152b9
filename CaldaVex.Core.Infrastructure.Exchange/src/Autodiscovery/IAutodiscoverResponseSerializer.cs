namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Deserializes Autodiscover responses.
    /// </summary>
    public interface IAutodiscoverResponseSerializer
    {
        /// <summary>
        /// Deserializes the given raw response into response data.
        /// </summary>
        IAutodiscoverResponseData DeserializeResponse(string data);
    }
}
