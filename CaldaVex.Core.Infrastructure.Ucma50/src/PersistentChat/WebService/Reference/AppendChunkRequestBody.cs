namespace CaldaVex.Core.Infrastructure.Ucma50.PersistentChat.WebService.Reference {
	using System.Runtime.Serialization;

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	[DataContract(Namespace = "http://www.microsoft.com")]
	public class AppendChunkRequestBody {
		[DataMember(EmitDefaultValue = false, Order = 0)]
		public string token;

		[DataMember(Order = 1)]
		public System.Guid channelId;

		[DataMember(EmitDefaultValue = false, Order = 2)]
		public string uniqueFilename;

		[DataMember(EmitDefaultValue = false, Order = 3)]
		public byte[] fileChunk;

		[DataMember(Order = 4)]
		public long offset;

		[DataMember(Order = 5)]
		public long fileLength;

		public AppendChunkRequestBody() { }

		public AppendChunkRequestBody(string token, System.Guid channelId, string uniqueFilename, byte[] fileChunk,
			long offset, long fileLength) {
			this.token = token;
			this.channelId = channelId;
			this.uniqueFilename = uniqueFilename;
			this.fileChunk = fileChunk;
			this.offset = offset;
			this.fileLength = fileLength;
		}
	}
}
