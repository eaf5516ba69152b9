namespace CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MGCWebServiceSoapClient : System.ServiceModel.ClientBase<MGCWebServiceSoap>, MGCWebServiceSoap {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MGCWebServiceSoapClient"/> class.
        /// </summary>
        public MGCWebServiceSoapClient() {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MGCWebServiceSoapClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration.</param>
        public MGCWebServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MGCWebServiceSoapClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration.</param>
        /// <param name="remoteAddress">The endpoint address.</param>
        public MGCWebServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MGCWebServiceSoapClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration.</param>
        /// <param name="remoteAddress">The endpoint address.</param>
        public MGCWebServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MGCWebServiceSoapClient"/> class.
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <param name="remoteAddress">The endpoint address.</param>
        public MGCWebServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void ReloadApp() {
            base.Channel.ReloadApp();
        }
        
        public System.Threading.Tasks.Task ReloadAppAsync() {
            return base.Channel.ReloadAppAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DownloadFileResponse MGCWebServiceSoap.DownloadFile(DownloadFileRequest request) {
            return base.Channel.DownloadFile(request);
        }
        
        public byte[] DownloadFile(string token, System.Guid channelId, string reposFileName) {
            DownloadFileRequest inValue = new DownloadFileRequest();
            inValue.Body = new DownloadFileRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.reposFileName = reposFileName;
            DownloadFileResponse retVal = ((MGCWebServiceSoap)(this)).DownloadFile(inValue);
            return retVal.Body.DownloadFileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DownloadFileResponse> MGCWebServiceSoap.DownloadFileAsync(DownloadFileRequest request) {
            return base.Channel.DownloadFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadFileResponse> DownloadFileAsync(string token, System.Guid channelId, string reposFileName) {
            DownloadFileRequest inValue = new DownloadFileRequest();
            inValue.Body = new DownloadFileRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.reposFileName = reposFileName;
            return ((MGCWebServiceSoap)(this)).DownloadFileAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DownloadThumbnailResponse MGCWebServiceSoap.DownloadThumbnail(DownloadThumbnailRequest request) {
            return base.Channel.DownloadThumbnail(request);
        }
        
        public byte[] DownloadThumbnail(string token, System.Guid channelId, string reposFileName) {
            DownloadThumbnailRequest inValue = new DownloadThumbnailRequest();
            inValue.Body = new DownloadThumbnailRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.reposFileName = reposFileName;
            DownloadThumbnailResponse retVal = ((MGCWebServiceSoap)(this)).DownloadThumbnail(inValue);
            return retVal.Body.DownloadThumbnailResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DownloadThumbnailResponse> MGCWebServiceSoap.DownloadThumbnailAsync(DownloadThumbnailRequest request) {
            return base.Channel.DownloadThumbnailAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadThumbnailResponse> DownloadThumbnailAsync(string token, System.Guid channelId, string reposFileName) {
            DownloadThumbnailRequest inValue = new DownloadThumbnailRequest();
            inValue.Body = new DownloadThumbnailRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.reposFileName = reposFileName;
            return ((MGCWebServiceSoap)(this)).DownloadThumbnailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RequestUniqueFilenameResponse MGCWebServiceSoap.RequestUniqueFilename(RequestUniqueFilenameRequest request) {
            return base.Channel.RequestUniqueFilename(request);
        }
        
        public string RequestUniqueFilename() {
            RequestUniqueFilenameRequest inValue = new RequestUniqueFilenameRequest();
            inValue.Body = new RequestUniqueFilenameRequestBody();
            RequestUniqueFilenameResponse retVal = ((MGCWebServiceSoap)(this)).RequestUniqueFilename(inValue);
            return retVal.Body.RequestUniqueFilenameResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RequestUniqueFilenameResponse> MGCWebServiceSoap.RequestUniqueFilenameAsync(RequestUniqueFilenameRequest request) {
            return base.Channel.RequestUniqueFilenameAsync(request);
        }
        
        public System.Threading.Tasks.Task<RequestUniqueFilenameResponse> RequestUniqueFilenameAsync() {
            RequestUniqueFilenameRequest inValue = new RequestUniqueFilenameRequest();
            inValue.Body = new RequestUniqueFilenameRequestBody();
            return ((MGCWebServiceSoap)(this)).RequestUniqueFilenameAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RequestUniqueFilenameWithExtensionResponse MGCWebServiceSoap.RequestUniqueFilenameWithExtension(RequestUniqueFilenameWithExtensionRequest request) {
            return base.Channel.RequestUniqueFilenameWithExtension(request);
        }
        
        public string RequestUniqueFilenameWithExtension(string pathName) {
            RequestUniqueFilenameWithExtensionRequest inValue = new RequestUniqueFilenameWithExtensionRequest();
            inValue.Body = new RequestUniqueFilenameWithExtensionRequestBody();
            inValue.Body.pathName = pathName;
            RequestUniqueFilenameWithExtensionResponse retVal = ((MGCWebServiceSoap)(this)).RequestUniqueFilenameWithExtension(inValue);
            return retVal.Body.RequestUniqueFilenameWithExtensionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RequestUniqueFilenameWithExtensionResponse> MGCWebServiceSoap.RequestUniqueFilenameWithExtensionAsync(RequestUniqueFilenameWithExtensionRequest request) {
            return base.Channel.RequestUniqueFilenameWithExtensionAsync(request);
        }
        
        public System.Threading.Tasks.Task<RequestUniqueFilenameWithExtensionResponse> RequestUniqueFilenameWithExtensionAsync(string pathName) {
            RequestUniqueFilenameWithExtensionRequest inValue = new RequestUniqueFilenameWithExtensionRequest();
            inValue.Body = new RequestUniqueFilenameWithExtensionRequestBody();
            inValue.Body.pathName = pathName;
            return ((MGCWebServiceSoap)(this)).RequestUniqueFilenameWithExtensionAsync(inValue);
        }
        
        public int GetMaxRequestContentInKB() {
            return base.Channel.GetMaxRequestContentInKB();
        }
        
        public System.Threading.Tasks.Task<int> GetMaxRequestContentInKBAsync() {
            return base.Channel.GetMaxRequestContentInKBAsync();
        }
        
        public int GetMaxFileSizeInKB() {
            return base.Channel.GetMaxFileSizeInKB();
        }
        
        public System.Threading.Tasks.Task<int> GetMaxFileSizeInKBAsync() {
            return base.Channel.GetMaxFileSizeInKBAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadFileResponse MGCWebServiceSoap.UploadFile(UploadFileRequest request) {
            return base.Channel.UploadFile(request);
        }
        
        public string UploadFile(string token, System.Guid channelId, string uniqueFilename, byte[] fileContent) {
            UploadFileRequest inValue = new UploadFileRequest();
            inValue.Body = new UploadFileRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.uniqueFilename = uniqueFilename;
            inValue.Body.fileContent = fileContent;
            UploadFileResponse retVal = ((MGCWebServiceSoap)(this)).UploadFile(inValue);
            return retVal.Body.UploadFileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadFileResponse> MGCWebServiceSoap.UploadFileAsync(UploadFileRequest request) {
            return base.Channel.UploadFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadFileResponse> UploadFileAsync(string token, System.Guid channelId, string uniqueFilename, byte[] fileContent) {
            UploadFileRequest inValue = new UploadFileRequest();
            inValue.Body = new UploadFileRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.uniqueFilename = uniqueFilename;
            inValue.Body.fileContent = fileContent;
            return ((MGCWebServiceSoap)(this)).UploadFileAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CancelTransferResponse MGCWebServiceSoap.CancelTransfer(CancelTransferRequest request) {
            return base.Channel.CancelTransfer(request);
        }
        
        public void CancelTransfer(string token) {
            CancelTransferRequest inValue = new CancelTransferRequest();
            inValue.Body = new CancelTransferRequestBody();
            inValue.Body.token = token;
            CancelTransferResponse retVal = ((MGCWebServiceSoap)(this)).CancelTransfer(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CancelTransferResponse> MGCWebServiceSoap.CancelTransferAsync(CancelTransferRequest request) {
            return base.Channel.CancelTransferAsync(request);
        }
        
        public System.Threading.Tasks.Task<CancelTransferResponse> CancelTransferAsync(string token) {
            CancelTransferRequest inValue = new CancelTransferRequest();
            inValue.Body = new CancelTransferRequestBody();
            inValue.Body.token = token;
            return ((MGCWebServiceSoap)(this)).CancelTransferAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AppendChunkResponse MGCWebServiceSoap.AppendChunk(AppendChunkRequest request) {
            return base.Channel.AppendChunk(request);
        }
        
        public string AppendChunk(string token, System.Guid channelId, string uniqueFilename, byte[] fileChunk, long offset, long fileLength) {
            AppendChunkRequest inValue = new AppendChunkRequest();
            inValue.Body = new AppendChunkRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.uniqueFilename = uniqueFilename;
            inValue.Body.fileChunk = fileChunk;
            inValue.Body.offset = offset;
            inValue.Body.fileLength = fileLength;
            AppendChunkResponse retVal = ((MGCWebServiceSoap)(this)).AppendChunk(inValue);
            return retVal.Body.AppendChunkResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AppendChunkResponse> MGCWebServiceSoap.AppendChunkAsync(AppendChunkRequest request) {
            return base.Channel.AppendChunkAsync(request);
        }
        
        public System.Threading.Tasks.Task<AppendChunkResponse> AppendChunkAsync(string token, System.Guid channelId, string uniqueFilename, byte[] fileChunk, long offset, long fileLength) {
            AppendChunkRequest inValue = new AppendChunkRequest();
            inValue.Body = new AppendChunkRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.uniqueFilename = uniqueFilename;
            inValue.Body.fileChunk = fileChunk;
            inValue.Body.offset = offset;
            inValue.Body.fileLength = fileLength;
            return ((MGCWebServiceSoap)(this)).AppendChunkAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DownloadChunkResponse MGCWebServiceSoap.DownloadChunk(DownloadChunkRequest request) {
            return base.Channel.DownloadChunk(request);
        }
        
        public byte[] DownloadChunk(string token, System.Guid channelId, string reposFileName, long offset, int bufferSize) {
            DownloadChunkRequest inValue = new DownloadChunkRequest();
            inValue.Body = new DownloadChunkRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.reposFileName = reposFileName;
            inValue.Body.offset = offset;
            inValue.Body.bufferSize = bufferSize;
            DownloadChunkResponse retVal = ((MGCWebServiceSoap)(this)).DownloadChunk(inValue);
            return retVal.Body.DownloadChunkResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DownloadChunkResponse> MGCWebServiceSoap.DownloadChunkAsync(DownloadChunkRequest request) {
            return base.Channel.DownloadChunkAsync(request);
        }
        
        public System.Threading.Tasks.Task<DownloadChunkResponse> DownloadChunkAsync(string token, System.Guid channelId, string reposFileName, long offset, int bufferSize) {
            DownloadChunkRequest inValue = new DownloadChunkRequest();
            inValue.Body = new DownloadChunkRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.reposFileName = reposFileName;
            inValue.Body.offset = offset;
            inValue.Body.bufferSize = bufferSize;
            return ((MGCWebServiceSoap)(this)).DownloadChunkAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetFileSizeResponse MGCWebServiceSoap.GetFileSize(GetFileSizeRequest request) {
            return base.Channel.GetFileSize(request);
        }
        
        public long GetFileSize(string token, System.Guid channelId, string repositoryFileName) {
            GetFileSizeRequest inValue = new GetFileSizeRequest();
            inValue.Body = new GetFileSizeRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.repositoryFileName = repositoryFileName;
            GetFileSizeResponse retVal = ((MGCWebServiceSoap)(this)).GetFileSize(inValue);
            return retVal.Body.GetFileSizeResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetFileSizeResponse> MGCWebServiceSoap.GetFileSizeAsync(GetFileSizeRequest request) {
            return base.Channel.GetFileSizeAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetFileSizeResponse> GetFileSizeAsync(string token, System.Guid channelId, string repositoryFileName) {
            GetFileSizeRequest inValue = new GetFileSizeRequest();
            inValue.Body = new GetFileSizeRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.repositoryFileName = repositoryFileName;
            return ((MGCWebServiceSoap)(this)).GetFileSizeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CheckFileHashResponse MGCWebServiceSoap.CheckFileHash(CheckFileHashRequest request) {
            return base.Channel.CheckFileHash(request);
        }
        
        public string CheckFileHash(string token, int channelId, string repositoryFileName) {
            CheckFileHashRequest inValue = new CheckFileHashRequest();
            inValue.Body = new CheckFileHashRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.repositoryFileName = repositoryFileName;
            CheckFileHashResponse retVal = ((MGCWebServiceSoap)(this)).CheckFileHash(inValue);
            return retVal.Body.CheckFileHashResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CheckFileHashResponse> MGCWebServiceSoap.CheckFileHashAsync(CheckFileHashRequest request) {
            return base.Channel.CheckFileHashAsync(request);
        }
        
        public System.Threading.Tasks.Task<CheckFileHashResponse> CheckFileHashAsync(string token, int channelId, string repositoryFileName) {
            CheckFileHashRequest inValue = new CheckFileHashRequest();
            inValue.Body = new CheckFileHashRequestBody();
            inValue.Body.token = token;
            inValue.Body.channelId = channelId;
            inValue.Body.repositoryFileName = repositoryFileName;
            return ((MGCWebServiceSoap)(this)).CheckFileHashAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RequestUserUriResponse MGCWebServiceSoap.RequestUserUri(RequestUserUriRequest request) {
            return base.Channel.RequestUserUri(request);
        }
        
        public string RequestUserUri(string username, string password) {
            RequestUserUriRequest inValue = new RequestUserUriRequest();
            inValue.Body = new RequestUserUriRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            RequestUserUriResponse retVal = ((MGCWebServiceSoap)(this)).RequestUserUri(inValue);
            return retVal.Body.RequestUserUriResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RequestUserUriResponse> MGCWebServiceSoap.RequestUserUriAsync(RequestUserUriRequest request) {
            return base.Channel.RequestUserUriAsync(request);
        }
        
        public System.Threading.Tasks.Task<RequestUserUriResponse> RequestUserUriAsync(string username, string password) {
            RequestUserUriRequest inValue = new RequestUserUriRequest();
            inValue.Body = new RequestUserUriRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            return ((MGCWebServiceSoap)(this)).RequestUserUriAsync(inValue);
        }
    }
}
