using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// Reads streams as text without blocking.
    /// </summary>
    public interface IAsyncStreamReader
    {
        /// <summary>
        /// Reads the rest of the stream as text.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="encoding">The encoding of the text.</param>
        /// <param name="detectEncodingFromByteOrderMarks">Whether a byte order mark at the start decides the encoding instead.</param>
        /// <param name="leaveOpen">Whether the stream stays open after reading; otherwise it is disposed.</param>
        /// <returns>A task that completes with the text.</returns>
        /// <exception cref="StreamHandlingException">Thrown when the stream cannot be read or decoded.</exception>
        Task<string> ReadToEndAsync(Stream stream, Encoding encoding, bool detectEncodingFromByteOrderMarks, bool leaveOpen);
    }
}
