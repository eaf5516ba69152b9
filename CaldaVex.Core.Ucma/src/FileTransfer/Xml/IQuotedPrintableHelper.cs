using System.IO;

namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
	/// <summary>
	/// Interface wrapper for QuotedPrintableHelper.
	/// </summary>
	public interface IQuotedPrintableHelper
	{
		/// <summary>
		/// Decodes a byte array from its quoted printable form.
		/// </summary>
		/// <param name="buffer">The buffer containing encoded data.</param>
		/// <returns>A byte array containing all decoded bytes in the supplied buffer.</returns>
		byte[] Decode(byte[] buffer);

		/// <summary>
		/// Encodes the specified buffer and writes the resulting encoded data to the specified stream.
		/// </summary>
		/// <param name="buffer">The data to encode.</param>
		/// <param name="stream">The output stream for encoded bytes.</param>
		void Encode(byte[] buffer, Stream stream);
	}
}
