// SOAP message contracts of the persistent chat file store web service (MGCWebService), in the form the client
// MGCWebServiceSoapClient and the service contract MGCWebServiceSoap use them; only AppendChunkRequestBody was given.
namespace CaldaVex.Core.Infrastructure.Ucma50.PersistentChat.WebService.Reference {
	using System.Runtime.Serialization;
	using System.ServiceModel;

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[MessageContract(IsWrapped = false)]
	public class DownloadThumbnailRequest {
		[MessageBodyMember(Name = "DownloadThumbnail", Namespace = "http://www.microsoft.com", Order = 0)]
		public DownloadThumbnailRequestBody Body;

		public DownloadThumbnailRequest() { }

		public DownloadThumbnailRequest(DownloadThumbnailRequestBody Body) {
			this.Body = Body;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[DataContract(Namespace = "http://www.microsoft.com")]
	public class DownloadThumbnailRequestBody {
		[DataMember(EmitDefaultValue = false, Order = 0)]
		public string token;

		[DataMember(Order = 1)]
		public System.Guid channelId;

		[DataMember(EmitDefaultValue = false, Order = 2)]
		public string reposFileName;

		public DownloadThumbnailRequestBody() { }

		public DownloadThumbnailRequestBody(string token, System.Guid channelId, string reposFileName) {
			this.token = token;
			this.channelId = channelId;
			this.reposFileName = reposFileName;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[MessageContract(IsWrapped = false)]
	public class DownloadThumbnailResponse {
		[MessageBodyMember(Name = "DownloadThumbnailResponse", Namespace = "http://www.microsoft.com", Order = 0)]
		public DownloadThumbnailResponseBody Body;

		public DownloadThumbnailResponse() { }

		public DownloadThumbnailResponse(DownloadThumbnailResponseBody Body) {
			this.Body = Body;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[DataContract(Namespace = "http://www.microsoft.com")]
	public class DownloadThumbnailResponseBody {
		[DataMember(EmitDefaultValue = false, Order = 0)]
		public byte[] DownloadThumbnailResult;

		public DownloadThumbnailResponseBody() { }

		public DownloadThumbnailResponseBody(byte[] DownloadThumbnailResult) {
			this.DownloadThumbnailResult = DownloadThumbnailResult;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[MessageContract(IsWrapped = false)]
	public class RequestUniqueFilenameWithExtensionRequest {
		[MessageBodyMember(Name = "RequestUniqueFilenameWithExtension", Namespace = "http://www.microsoft.com", Order = 0)]
		public RequestUniqueFilenameWithExtensionRequestBody Body;

		public RequestUniqueFilenameWithExtensionRequest() { }

		public RequestUniqueFilenameWithExtensionRequest(RequestUniqueFilenameWithExtensionRequestBody Body) {
			this.Body = Body;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[DataContract(Namespace = "http://www.microsoft.com")]
	public class RequestUniqueFilenameWithExtensionRequestBody {
		[DataMember(EmitDefaultValue = false, Order = 0)]
		public string pathName;

		public RequestUniqueFilenameWithExtensionRequestBody() { }

		public RequestUniqueFilenameWithExtensionRequestBody(string pathName) {
			this.pathName = pathName;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[MessageContract(IsWrapped = false)]
	public class RequestUniqueFilenameWithExtensionResponse {
		[MessageBodyMember(Name = "RequestUniqueFilenameWithExtensionResponse", Namespace = "http://www.microsoft.com", Order = 0)]
		public RequestUniqueFilenameWithExtensionResponseBody Body;

		public RequestUniqueFilenameWithExtensionResponse() { }

		public RequestUniqueFilenameWithExtensionResponse(RequestUniqueFilenameWithExtensionResponseBody Body) {
			this.Body = Body;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[DataContract(Namespace = "http://www.microsoft.com")]
	public class RequestUniqueFilenameWithExtensionResponseBody {
		[DataMember(EmitDefaultValue = false, Order = 0)]
		public string RequestUniqueFilenameWithExtensionResult;

		public RequestUniqueFilenameWithExtensionResponseBody() { }

		public RequestUniqueFilenameWithExtensionResponseBody(string RequestUniqueFilenameWithExtensionResult) {
			this.RequestUniqueFilenameWithExtensionResult = RequestUniqueFilenameWithExtensionResult;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[MessageContract(IsWrapped = false)]
	public class AppendChunkRequest {
		[MessageBodyMember(Name = "AppendChunk", Namespace = "http://www.microsoft.com", Order = 0)]
		public AppendChunkRequestBody Body;

		public AppendChunkRequest() { }

		public AppendChunkRequest(AppendChunkRequestBody Body) {
			this.Body = Body;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[MessageContract(IsWrapped = false)]
	public class AppendChunkResponse {
		[MessageBodyMember(Name = "AppendChunkResponse", Namespace = "http://www.microsoft.com", Order = 0)]
		public AppendChunkResponseBody Body;

		public AppendChunkResponse() { }

		public AppendChunkResponse(AppendChunkResponseBody Body) {
			this.Body = Body;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[DataContract(Namespace = "http://www.microsoft.com")]
	public class AppendChunkResponseBody {
		[DataMember(EmitDefaultValue = false, Order = 0)]
		public string AppendChunkResult;

		public AppendChunkResponseBody() { }

		public AppendChunkResponseBody(string AppendChunkResult) {
			this.AppendChunkResult = AppendChunkResult;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[MessageContract(IsWrapped = false)]
	public class DownloadChunkRequest {
		[MessageBodyMember(Name = "DownloadChunk", Namespace = "http://www.microsoft.com", Order = 0)]
		public DownloadChunkRequestBody Body;

		public DownloadChunkRequest() { }

		public DownloadChunkRequest(DownloadChunkRequestBody Body) {
			this.Body = Body;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[DataContract(Namespace = "http://www.microsoft.com")]
	public class DownloadChunkRequestBody {
		[DataMember(EmitDefaultValue = false, Order = 0)]
		public string token;

		[DataMember(Order = 1)]
		public System.Guid channelId;

		[DataMember(EmitDefaultValue = false, Order = 2)]
		public string reposFileName;

		[DataMember(Order = 3)]
		public long offset;

		[DataMember(Order = 4)]
		public int bufferSize;

		public DownloadChunkRequestBody() { }

		public DownloadChunkRequestBody(string token, System.Guid channelId, string reposFileName, long offset, int bufferSize) {
			this.token = token;
			this.channelId = channelId;
			this.reposFileName = reposFileName;
			this.offset = offset;
			this.bufferSize = bufferSize;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[MessageContract(IsWrapped = false)]
	public class DownloadChunkResponse {
		[MessageBodyMember(Name = "DownloadChunkResponse", Namespace = "http://www.microsoft.com", Order = 0)]
		public DownloadChunkResponseBody Body;

		public DownloadChunkResponse() { }

		public DownloadChunkResponse(DownloadChunkResponseBody Body) {
			this.Body = Body;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[DataContract(Namespace = "http://www.microsoft.com")]
	public class DownloadChunkResponseBody {
		[DataMember(EmitDefaultValue = false, Order = 0)]
		public byte[] DownloadChunkResult;

		public DownloadChunkResponseBody() { }

		public DownloadChunkResponseBody(byte[] DownloadChunkResult) {
			this.DownloadChunkResult = DownloadChunkResult;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[MessageContract(IsWrapped = false)]
	public class GetFileSizeRequest {
		[MessageBodyMember(Name = "GetFileSize", Namespace = "http://www.microsoft.com", Order = 0)]
		public GetFileSizeRequestBody Body;

		public GetFileSizeRequest() { }

		public GetFileSizeRequest(GetFileSizeRequestBody Body) {
			this.Body = Body;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[DataContract(Namespace = "http://www.microsoft.com")]
	public class GetFileSizeRequestBody {
		[DataMember(EmitDefaultValue = false, Order = 0)]
		public string token;

		[DataMember(Order = 1)]
		public System.Guid channelId;

		[DataMember(EmitDefaultValue = false, Order = 2)]
		public string repositoryFileName;

		public GetFileSizeRequestBody() { }

		public GetFileSizeRequestBody(string token, System.Guid channelId, string repositoryFileName) {
			this.token = token;
			this.channelId = channelId;
			this.repositoryFileName = repositoryFileName;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[MessageContract(IsWrapped = false)]
	public class GetFileSizeResponse {
		[MessageBodyMember(Name = "GetFileSizeResponse", Namespace = "http://www.microsoft.com", Order = 0)]
		public GetFileSizeResponseBody Body;

		public GetFileSizeResponse() { }

		public GetFileSizeResponse(GetFileSizeResponseBody Body) {
			this.Body = Body;
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[DataContract(Namespace = "http://www.microsoft.com")]
	public class GetFileSizeResponseBody {
		[DataMember(Order = 0)]
		public long GetFileSizeResult;

		public GetFileSizeResponseBody() { }

		public GetFileSizeResponseBody(long GetFileSizeResult) {
			this.GetFileSizeResult = GetFileSizeResult;
		}
	}
}
