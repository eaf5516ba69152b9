/*
 * Talks to the persistent chat file web service over SOAP, exposing chunked download and upload
 * plus file size and limit queries as tasks. The constructor builds a BasicHttpBinding whose
 * security mode follows the endpoint's scheme, then creates one SOAP client that lasts for the
 * object's lifetime. Chunk transfers use the client's task-based calls, while the four remaining
 * queries wrap its synchronous calls in Task.Run. Every call passes through WcfExceptionHelper.
 * Close and Dispose both shut the client down, falling back to Abort when closing fails.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat.WebService
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;
    using System.Xml;
    using Common.Runtime;
    using Common.Wcf;
    using CaldaVex.Core.Infrastructure.Ucma50.PersistentChat.WebService.Reference;
    using Ucma.Wrappers.Collaboration.PersistentChat.WebService;
    using SecurityMode = System.ServiceModel.BasicHttpSecurityMode;

    internal sealed class WrappedFileServiceClient : IWrappedFileServiceClient
    {
        private readonly MGCWebServiceSoapClient soapService;

        public WrappedFileServiceClient(EndpointAddress endpointAddress)
        {
            AssertionHelper.NotNull(endpointAddress, "endpointAddress");

            // The scheme comparison ignores case, so "HTTPS" also gets transport security; any
            // other scheme, such as http, gets no security.
            var binding = CreateBinding(endpointAddress.Uri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase));

            soapService = new MGCWebServiceSoapClient(binding, endpointAddress);
        }

        public long MaxReceivedMessageSize
        {
            get
            {
                // The cast holds because CreateBinding only ever returns a BasicHttpBinding. The
                // value is therefore int.MaxValue, as set there.
                return ((BasicHttpBinding)soapService.Endpoint.Binding).MaxReceivedMessageSize;
            }
        }

        public bool IsFaulted
        {
            // A faulted WCF channel cannot carry further calls; it can only be aborted.
            get { return soapService.InnerChannel.State == CommunicationState.Faulted; }
        }

        public bool IsExplicitFileTransferCancellationSupported
        {
            get { return false; }
        }

        public async Task<byte[]> DownloadChunkAsync(string token, Guid channelId, string reposFileName, long offset, int bufferSize)
        {
            // Only the chunk bytes from the reply body are returned, and the response wrapper is
            // discarded.
            var response = await WcfExceptionHelper.ExecuteAndWrapExceptionsAsync(() => this.soapService.DownloadChunkAsync(token, channelId, reposFileName, offset, bufferSize));

            return response.Body.DownloadChunkResult;
        }

        public async Task<string> AppendChunkAsync( string token, Guid channelId, string uniqueFileName, byte[] fileChunk, long offset, long fileLength)
        {
            var response = await WcfExceptionHelper.ExecuteAndWrapExceptionsAsync(() => this.soapService.AppendChunkAsync(token, channelId, uniqueFileName, fileChunk, offset, fileLength));

            return response.Body.AppendChunkResult;
        }

        /// <summary>
        /// This and the three operations below run the service's synchronous operations on the thread pool: Mono's
        /// WCF cannot read the replies of its task-based ones.
        /// </summary>
        public async Task<long> GetFileSizeAsync(string token, Guid channelId, string repositoryFileName)
        {
            return await WcfExceptionHelper.ExecuteAndWrapExceptionsAsync(() => Task.Run(() => this.soapService.GetFileSize(token, channelId, repositoryFileName)));
        }

        public async Task<int> GetMaxFileSizeInKbAsync()
        {
            return await WcfExceptionHelper.ExecuteAndWrapExceptionsAsync(() => Task.Run(() => this.soapService.GetMaxFileSizeInKB()));
        }

        public async Task<int> GetMaxRequestContentInKbAsync()
        {
            return await WcfExceptionHelper.ExecuteAndWrapExceptionsAsync(() => Task.Run(() => this.soapService.GetMaxRequestContentInKB()));
        }

        public async Task<string> RequestUniqueFilenameWithExtensionAsync(string pathName)
        {
            return await WcfExceptionHelper.ExecuteAndWrapExceptionsAsync(() => Task.Run(() => this.soapService.RequestUniqueFilenameWithExtension(pathName)));
        }

        public Task CancelTransferAsync(string token)
        {
            throw new NotImplementedException("UCMA 5 does not support this method.");
        }

        public void Close()
        {
            this.Dispose();
        }

        /// <summary>
        /// Close on a faulted channel throws, and so does a close that times out; Abort then tears
        /// the channel down at once. Communication and timeout failures are swallowed so that
        /// disposing stays quiet. Any other exception is rethrown after aborting.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.soapService.Close();
            }
            catch (CommunicationException)
            {
                this.soapService.Abort();
            }
            catch (TimeoutException)
            {
                this.soapService.Abort();
            }
            catch (Exception)
            {
                this.soapService.Abort();
                throw;
            }
        }

        private static Binding CreateBinding(bool isSecure)
        {
            // No HTTP client or proxy credentials are requested, so under Transport mode the
            // channel gets TLS without HTTP authentication.
            var transportSecurity = new HttpTransportSecurity
            {
                ClientCredentialType = HttpClientCredentialType.None,
                ProxyCredentialType = HttpProxyCredentialType.None,
                Realm = string.Empty
            };

            // The message security the binding makes is set, not replaced: Mono's BasicHttpMessageSecurity has no
            // public constructor.
            var security = new BasicHttpSecurity
            {
                Mode = isSecure ? SecurityMode.Transport : SecurityMode.None,
                Transport = transportSecurity
            };
            // Message credentials apply only in modes that use message security. With Transport or
            // None, as chosen above, this setting takes no part.
            security.Message.ClientCredentialType = BasicHttpMessageCredentialType.UserName;

            // The buffer, buffer pool and received message limits and the reader array quota are
            // all int.MaxValue (2,147,483,647), so large chunks are not rejected for size.
            // Streamed mode sends bodies without buffering them whole. Receiving may take ten
            // minutes, while open, send and close allow one minute each.
            return new BasicHttpBinding
            {
                CloseTimeout = TimeSpan.FromMinutes(1),
                OpenTimeout = TimeSpan.FromMinutes(1),
                ReceiveTimeout = TimeSpan.FromMinutes(10),
                SendTimeout = TimeSpan.FromMinutes(1),

                AllowCookies = false,
                BypassProxyOnLocal = false,
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                MaxBufferSize = int.MaxValue,
                MaxBufferPoolSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                MessageEncoding = WSMessageEncoding.Text,
                TextEncoding = System.Text.Encoding.UTF8,
                TransferMode = TransferMode.Streamed,
                ReaderQuotas = new XmlDictionaryReaderQuotas { MaxArrayLength = int.MaxValue },
                UseDefaultWebProxy = true,

                Security = security
            };
        }
    }
}
