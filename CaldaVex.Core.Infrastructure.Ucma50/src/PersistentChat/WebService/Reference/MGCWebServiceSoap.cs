namespace CaldaVex.Core.Infrastructure.Ucma50.PersistentChat.WebService.Reference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.microsoft.com", ConfigurationName="PersistentChat.WebService.Reference.MGCWebServiceSoap")]
    public interface MGCWebServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/DownloadThumbnail", ReplyAction="*")]
        DownloadThumbnailResponse DownloadThumbnail(DownloadThumbnailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/DownloadThumbnail", ReplyAction="*")]
        System.Threading.Tasks.Task<DownloadThumbnailResponse> DownloadThumbnailAsync(DownloadThumbnailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/RequestUniqueFilenameWithExtension", ReplyAction="*")]
        RequestUniqueFilenameWithExtensionResponse RequestUniqueFilenameWithExtension(RequestUniqueFilenameWithExtensionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/RequestUniqueFilenameWithExtension", ReplyAction="*")]
        System.Threading.Tasks.Task<RequestUniqueFilenameWithExtensionResponse> RequestUniqueFilenameWithExtensionAsync(RequestUniqueFilenameWithExtensionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetMaxRequestContentInKB", ReplyAction="*")]
        int GetMaxRequestContentInKB();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetMaxRequestContentInKB", ReplyAction="*")]
        System.Threading.Tasks.Task<int> GetMaxRequestContentInKBAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetMaxFileSizeInKB", ReplyAction="*")]
        int GetMaxFileSizeInKB();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetMaxFileSizeInKB", ReplyAction="*")]
        System.Threading.Tasks.Task<int> GetMaxFileSizeInKBAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/AppendChunk", ReplyAction="*")]
        AppendChunkResponse AppendChunk(AppendChunkRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/AppendChunk", ReplyAction="*")]
        System.Threading.Tasks.Task<AppendChunkResponse> AppendChunkAsync(AppendChunkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/DownloadChunk", ReplyAction="*")]
        DownloadChunkResponse DownloadChunk(DownloadChunkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/DownloadChunk", ReplyAction="*")]
        System.Threading.Tasks.Task<DownloadChunkResponse> DownloadChunkAsync(DownloadChunkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetFileSize", ReplyAction="*")]
        GetFileSizeResponse GetFileSize(GetFileSizeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetFileSize", ReplyAction="*")]
        System.Threading.Tasks.Task<GetFileSizeResponse> GetFileSizeAsync(GetFileSizeRequest request);
    }
}
