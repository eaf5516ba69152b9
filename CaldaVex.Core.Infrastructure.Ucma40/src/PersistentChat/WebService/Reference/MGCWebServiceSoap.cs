namespace CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.microsoft.com", ConfigurationName="PersistentChat.WebService.Reference.MGCWebServiceSoap")]
    public interface MGCWebServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/ReloadApp", ReplyAction="*")]
        void ReloadApp();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/ReloadApp", ReplyAction="*")]
        System.Threading.Tasks.Task ReloadAppAsync();
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://www.microsoft.com) of message DownloadFileRequest does not match the default value ()
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/DownloadFile", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadFileResponse DownloadFile(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/DownloadFile", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadFileResponse> DownloadFileAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadFileRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://www.microsoft.com) of message DownloadThumbnailRequest does not match the default value ()
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/DownloadThumbnail", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadThumbnailResponse DownloadThumbnail(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadThumbnailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/DownloadThumbnail", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadThumbnailResponse> DownloadThumbnailAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadThumbnailRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://www.microsoft.com) of message RequestUniqueFilenameRequest does not match the default value ()
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/RequestUniqueFilename", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUniqueFilenameResponse RequestUniqueFilename(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUniqueFilenameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/RequestUniqueFilename", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUniqueFilenameResponse> RequestUniqueFilenameAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUniqueFilenameRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://www.microsoft.com) of message RequestUniqueFilenameWithExtensionRequest does not match the default value ()
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/RequestUniqueFilenameWithExtension", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUniqueFilenameWithExtensionResponse RequestUniqueFilenameWithExtension(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUniqueFilenameWithExtensionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/RequestUniqueFilenameWithExtension", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUniqueFilenameWithExtensionResponse> RequestUniqueFilenameWithExtensionAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUniqueFilenameWithExtensionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetMaxRequestContentInKB", ReplyAction="*")]
        int GetMaxRequestContentInKB();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetMaxRequestContentInKB", ReplyAction="*")]
        System.Threading.Tasks.Task<int> GetMaxRequestContentInKBAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetMaxFileSizeInKB", ReplyAction="*")]
        int GetMaxFileSizeInKB();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetMaxFileSizeInKB", ReplyAction="*")]
        System.Threading.Tasks.Task<int> GetMaxFileSizeInKBAsync();
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://www.microsoft.com) of message UploadFileRequest does not match the default value ()
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/UploadFile", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.UploadFileResponse UploadFile(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.UploadFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/UploadFile", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.UploadFileResponse> UploadFileAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.UploadFileRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://www.microsoft.com) of message CancelTransferRequest does not match the default value ()
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/CancelTransfer", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.CancelTransferResponse CancelTransfer(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.CancelTransferRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/CancelTransfer", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.CancelTransferResponse> CancelTransferAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.CancelTransferRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://www.microsoft.com) of message AppendChunkRequest does not match the default value ()
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/AppendChunk", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.AppendChunkResponse AppendChunk(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.AppendChunkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/AppendChunk", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.AppendChunkResponse> AppendChunkAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.AppendChunkRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://www.microsoft.com) of message DownloadChunkRequest does not match the default value ()
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/DownloadChunk", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadChunkResponse DownloadChunk(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadChunkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/DownloadChunk", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadChunkResponse> DownloadChunkAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.DownloadChunkRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetFileSize) of message GetFileSizeRequest does not match the default value (GetFileSize)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetFileSize", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.GetFileSizeResponse GetFileSize(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.GetFileSizeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/GetFileSize", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.GetFileSizeResponse> GetFileSizeAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.GetFileSizeRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (CheckFileHash) of message CheckFileHashRequest does not match the default value (CheckFileHash)
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/CheckFileHash", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.CheckFileHashResponse CheckFileHash(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.CheckFileHashRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/CheckFileHash", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.CheckFileHashResponse> CheckFileHashAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.CheckFileHashRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://www.microsoft.com) of message RequestUserUriRequest does not match the default value ()
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/RequestUserUri", ReplyAction="*")]
        CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUserUriResponse RequestUserUri(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUserUriRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/RequestUserUri", ReplyAction="*")]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUserUriResponse> RequestUserUriAsync(CaldaVex.Core.Infrastructure.Ucma40.PersistentChat.WebService.Reference.RequestUserUriRequest request);
    }
}
