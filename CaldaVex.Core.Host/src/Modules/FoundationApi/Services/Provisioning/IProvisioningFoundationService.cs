namespace CaldaVex.Core.Host.Modules.FoundationApi.Services.Provisioning
{
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Web;

    /// <summary>
    ///     The Foundation API's provisioning service: the super user's calls on the provisioned <c>agents</c>,
    ///     <c>users</c> and <c>throttles</c>.
    /// </summary>
    [ServiceContract]
    public interface IProvisioningFoundationService
    {
        [OperationContract]
        [WebGet(UriTemplate = "{kind}")]
        Stream GetAll(string kind);

        [OperationContract]
        [WebGet(UriTemplate = "{kind}/{id}")]
        Stream Get(string kind, string id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{kind}")]
        Stream Add(string kind, Stream configuration);

        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "{kind}")]
        Stream Update(string kind, Stream configuration);

        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "{kind}/{id}")]
        Stream Remove(string kind, string id);
    }
}
