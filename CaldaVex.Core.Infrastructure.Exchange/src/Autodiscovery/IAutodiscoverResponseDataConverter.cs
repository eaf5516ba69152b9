namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Converts Autodiscover response data into an <see cref="IAutodiscoverResponse"/>.
    /// </summary>
    public interface IAutodiscoverResponseDataConverter
    {
        /// <summary>
        /// Converts the given response data into a response.
        /// </summary>
        IAutodiscoverResponse ConvertDataToResponse(IAutodiscoverResponseData responseData);
    }
}
