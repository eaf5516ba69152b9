namespace CaldaVex.Core.Infrastructure.Ucma50.PersistentChat.WebService.Reference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MGCWebServiceSoapClient : System.ServiceModel.ClientBase<MGCWebServiceSoap>, MGCWebServiceSoap {
        public MGCWebServiceSoapClient() {
        }
        public MGCWebServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        public MGCWebServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public MGCWebServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public MGCWebServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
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
    }
}
