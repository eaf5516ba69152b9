namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
	/// <summary>
	/// Interface wrapper for MessageParser
	/// </summary>
	public interface IFileTransferMessageParser
	{
		/// <summary>
		/// Deserializes a message from a byte stream.
		/// </summary>
		/// <param name="bytes">the raw bytes of the message.</param>
		/// <returns>the message, if valid; otherwise throws a MessageParserException.</returns>
		AbstractMessage DeserializeMessage(byte[] bytes);

		/// <summary>
		/// Parses a transfer xml.
		/// </summary>
		/// <param name="transferXmlBody">The transfer xml body to parse.</param>
		/// <param name="contentTransferEncoding">The encoding of the body to parse.</param>
		/// <returns>The parsed incoming xml info.</returns>
		IncomingFileTransferInfo ParseTransferXml(byte[] transferXmlBody, string contentTransferEncoding);
	}
}
