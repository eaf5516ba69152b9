namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
	using CaldaVex.Core.Collaboration.Connectors;
	using CaldaVex.Core.Collaboration.Model;
	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// Provides file ID serialization functionality.
	/// </summary>
	public sealed class FileIdSerializer : IFileIdSerializer
	{
		/// <summary>
		/// All serialization is delegated to the connector, so the string format is whatever the
		/// connector defines.
		/// </summary>
		private readonly IConnector connector;


		/// <summary>
		/// Initializes a new instance of the <see cref="FileIdSerializer"/> class.
		/// </summary>
		/// <param name="connector">The connector.</param>
		public FileIdSerializer(IConnector connector)
		{
			AssertionHelper.NotNull(connector, "connector");

			this.connector = connector;
		}


		/// <summary>
		/// Serializes the given <see cref="IFileId"/>.
		/// </summary>
		/// <param name="fileId">The file id.</param>
		public string Serialize(IFileId fileId)
		{
			// Rejects a null file ID before the connector sees it.
			AssertionHelper.NotNull(fileId, "fileId");

			return this.connector.SerializeFileId(fileId);
		}


		/// <summary>
		/// Deserializes the given string into an <see cref="IFileId"/>.
		/// </summary>
		/// <param name="serializedFileId">The serialized file id.</param>
		public IFileId Deserialize(string serializedFileId)
		{
			// Empty input is rejected here, so the connector only ever receives a non-empty
			// string.
			AssertionHelper.NotNullOrEmpty(serializedFileId, "serializedFileId");

			return this.connector.DeserializeFileId(serializedFileId);
		}
	}
}
