/*
 * Creates a file service client for a given service URI. Each call yields a new, independent
 * client that holds its own SOAP channel until it is closed or disposed.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat.WebService
{
    using System;
    using System.ServiceModel;
    using Common.Runtime;
    using Ucma.Wrappers.Collaboration.PersistentChat.WebService;

    public sealed class WrappedFileServiceClientFactory : IWrappedFileServiceClientFactory
    {
        public IWrappedFileServiceClient CreateFileServiceClient(Uri fileServiceUri)
        {
            AssertionHelper.NotNull(fileServiceUri, "fileServiceUri");
            // The null check runs first because the EndpointAddress constructor needs a URI to
            // build the address.
            return new WrappedFileServiceClient(new EndpointAddress(fileServiceUri));
        }
    }
}
