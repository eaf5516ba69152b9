using System.Runtime.Serialization;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    /// <summary>
    /// The JSON body of an OAuth access token response.
    /// </summary>
    [DataContract]
    internal sealed class GetAccessTokenResponseDto
    {
        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        [DataMember(Name = "access_token")]
        public string AccessToken { get; set; }
    }
}
