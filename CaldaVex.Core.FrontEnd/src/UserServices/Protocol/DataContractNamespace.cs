namespace CaldaVex.Core.FrontEnd.UserServices.Protocol
{
    /// <summary>
    /// The XML namespaces of the client protocol's data contracts: one for the requests a client
    /// sends and one for the responses it receives.
    /// </summary>
    public static class DataContractNamespace
    {
        /// <summary>
        /// The namespace of every request data contract.
        /// </summary>
        public const string Request = "http://schemas.chatvendor.example/mobile/v2/request";

        /// <summary>
        /// The namespace of every response data contract.
        /// </summary>
        public const string Response = "http://schemas.chatvendor.example/mobile/v2/response";
    }
}
