using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// Splits a MIME multipart body into its parts.
    /// </summary>
    public interface IMultipartMessageProcessor
    {
        /// <summary>
        /// Hands each part of the multipart body to the handler in turn. The body starts at its first boundary line
        /// (<c>--boundary</c>), from which the boundary is taken. When the stream and the handlers complete
        /// synchronously, so does the processing.
        /// </summary>
        /// <param name="stream">The multipart body.</param>
        /// <param name="partHandler">
        /// Gets the headers of a part, keyed by the header name with its trailing colon (e.g. <c>Content-Type:</c>),
        /// and a stream over its body; returns <c>false</c> to stop the processing after this part.
        /// </param>
        /// <returns>A task that completes once all parts have been handled.</returns>
        /// <exception cref="StreamHandlingException">Thrown when the stream cannot be read or is not a multipart body.</exception>
        Task ProcessMultipartStreamAsync(Stream stream, Func<IDictionary<string, string>, Stream, Task<bool>> partHandler);
    }
}
