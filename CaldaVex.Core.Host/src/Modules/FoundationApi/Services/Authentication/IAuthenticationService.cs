namespace CaldaVex.Core.Host.Modules.FoundationApi.Services.Authentication
{
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Web;

    /// <summary>
    ///     The Foundation API's authentication service: issues the token that the other services take.
    /// </summary>
    [ServiceContract]
    public interface IAuthenticationService
    {
        /// <summary>
        ///     Issues a token for the calling user and, when one is named, for an agent the user may act as. The user is
        ///     the one that <c>user</c> names under manual authentication, the Windows user the request authenticated
        ///     as otherwise.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "token?user={userName}&agent={agentId}")]
        Stream CreateToken(string userName, string agentId);
    }
}
