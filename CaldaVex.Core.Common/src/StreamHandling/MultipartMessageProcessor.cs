using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// Splits a MIME multipart body (RFC 2046) into its parts while reading it, so that a part's body is handed on as
    /// a stream and never held whole in memory.
    /// </summary>
    public sealed class MultipartMessageProcessor : IMultipartMessageProcessor
    {
        private const string BoundaryPrefix = "--";

        private readonly SubStreamFactory subStreamFactory;
        private readonly AsyncStreamReader asyncStreamReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartMessageProcessor"/> class.
        /// </summary>
        /// <param name="subStreamFactory">Creates the streams over the parts' bodies.</param>
        /// <param name="asyncStreamReader">The reader whose buffer size the processing reads with.</param>
        public MultipartMessageProcessor(SubStreamFactory subStreamFactory, AsyncStreamReader asyncStreamReader)
        {
            AssertionHelper.NotNull(subStreamFactory, nameof(subStreamFactory));
            AssertionHelper.NotNull(asyncStreamReader, nameof(asyncStreamReader));

            this.subStreamFactory = subStreamFactory;
            this.asyncStreamReader = asyncStreamReader;
        }

        /// <inheritdoc />
        public async Task ProcessMultipartStreamAsync(Stream stream, Func<IDictionary<string, string>, Stream, Task<bool>> partHandler)
        {
            AssertionHelper.NotNull(stream, nameof(stream));
            AssertionHelper.NotNull(partHandler, nameof(partHandler));

            try
            {
                await ProcessAsync(new MultipartStreamBuffer(stream, this.asyncStreamReader.BufferSize), partHandler).ConfigureAwait(false);
            }
            catch (IOException exception) when (!(exception is StreamHandlingException))
            {
                throw new StreamHandlingException("Could not read the multipart stream.", exception);
            }
        }

        public override string ToString()
        {
            return string.Format("[Multipart Message Processor: Reader='{0}']", this.asyncStreamReader);
        }

        private async Task ProcessAsync(MultipartStreamBuffer buffer, Func<IDictionary<string, string>, Stream, Task<bool>> partHandler)
        {
            // Any preamble before the first boundary line is skipped.
            string line;

            do
            {
                line = await buffer.ReadLineAsync().ConfigureAwait(false);
            }
            while (line != null && !line.StartsWith(BoundaryPrefix, StringComparison.Ordinal));

            string boundary = line?.Substring(BoundaryPrefix.Length).Trim();

            if (string.IsNullOrEmpty(boundary))
            {
                throw new StreamHandlingException("The stream is not a multipart body as it has no boundary line.");
            }

            byte[] openingDelimiter = Encoding.UTF8.GetBytes(BoundaryPrefix + boundary);
            byte[] delimiter = Encoding.UTF8.GetBytes("\n" + BoundaryPrefix + boundary);
            int partCount = 0;

            while (true)
            {
                IDictionary<string, string> headers = await ReadHeadersAsync(buffer).ConfigureAwait(false);

                if (headers == null)
                {
                    // The stream ended without a closing boundary.
                    break;
                }

                partCount++;

                // A part whose body is empty is followed by the boundary line at once.
                await buffer.FillAsync(openingDelimiter.Length).ConfigureAwait(false);
                bool isEmpty = buffer.IndexOf(openingDelimiter) == 0;

                using (Stream partStream = isEmpty ? new MemoryStream(new byte[0], false) : this.subStreamFactory.CreateSubStream(buffer, delimiter))
                {
                    bool shouldContinue = await partHandler(headers, partStream).ConfigureAwait(false);

                    if (!shouldContinue)
                    {
                        Logger.Verbose("Ending multipart processing after part '{0}' as its handler asked to stop.", partCount);
                        return;
                    }

                    // Whatever the handler left unread is skipped.
                    byte[] skipBuffer = new byte[4096];

                    while (await partStream.ReadAsync(skipBuffer, 0, skipBuffer.Length).ConfigureAwait(false) > 0)
                    {
                    }
                }

                // The rest of the boundary line tells whether another part follows ("--boundary--" closes the body).
                string boundaryLine = await buffer.ReadLineAsync().ConfigureAwait(false);

                if (boundaryLine == null)
                {
                    break;
                }

                if (boundaryLine.Length == 0)
                {
                    // The line feed before the delimiter was the end of the body's line; the boundary line follows.
                    boundaryLine = await buffer.ReadLineAsync().ConfigureAwait(false) ?? string.Empty;
                }

                if (boundaryLine.Trim().EndsWith(BoundaryPrefix + boundary + BoundaryPrefix, StringComparison.Ordinal))
                {
                    break;
                }
            }

            Logger.Verbose("Processed multipart stream with boundary '{0}' and '{1}' parts.", boundary, partCount);
        }

        private static async Task<IDictionary<string, string>> ReadHeadersAsync(MultipartStreamBuffer buffer)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string lastName = null;

            while (true)
            {
                string line = await buffer.ReadLineAsync().ConfigureAwait(false);

                if (line == null)
                {
                    return headers.Count == 0 ? null : headers;
                }

                if (line.Length == 0)
                {
                    return headers;
                }

                if ((line[0] == ' ' || line[0] == '\t') && lastName != null)
                {
                    // A folded header line continues the header before it.
                    headers[lastName] = headers[lastName] + " " + line.Trim();
                    continue;
                }

                int colon = line.IndexOf(':');

                if (colon <= 0)
                {
                    throw new StreamHandlingException(string.Format("The multipart stream holds a part header line '{0}' that is not a header.", line));
                }

                lastName = line.Substring(0, colon + 1).Trim();
                headers[lastName] = line.Substring(colon + 1).Trim();
            }
        }
    }
}
