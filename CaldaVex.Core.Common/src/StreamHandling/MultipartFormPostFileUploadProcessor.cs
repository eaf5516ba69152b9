using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// Reads the files of a multipart/form-data body (RFC 7578): every part whose Content-Disposition names a file
    /// name is handed on as a file; the other form fields are skipped.
    /// </summary>
    public sealed class MultipartFormPostFileUploadProcessor
    {
        private const string ContentDispositionHeader = "Content-Disposition:";

        private readonly MultipartMessageProcessor multipartMessageProcessor;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartFormPostFileUploadProcessor"/> class.
        /// </summary>
        /// <param name="multipartMessageProcessor">Splits the body into its parts.</param>
        public MultipartFormPostFileUploadProcessor(MultipartMessageProcessor multipartMessageProcessor)
        {
            AssertionHelper.NotNull(multipartMessageProcessor, nameof(multipartMessageProcessor));

            this.multipartMessageProcessor = multipartMessageProcessor;
        }

        /// <summary>
        /// Hands each file of the form body to the handler in turn.
        /// </summary>
        /// <param name="stream">The multipart/form-data body.</param>
        /// <param name="fileHandler">Gets the file name and a stream over the file; returns <c>false</c> to stop after this file.</param>
        /// <returns>A task that completes once all files have been handled.</returns>
        /// <exception cref="StreamHandlingException">Thrown when the stream cannot be read or is not a multipart body.</exception>
        public Task ProcessMultipartStreamAsync(Stream stream, Func<string, Stream, Task<bool>> fileHandler)
        {
            AssertionHelper.NotNull(stream, nameof(stream));
            AssertionHelper.NotNull(fileHandler, nameof(fileHandler));

            return this.multipartMessageProcessor.ProcessMultipartStreamAsync(stream, (headers, partStream) =>
            {
                string fileName = GetFileName(headers);

                if (fileName == null)
                {
                    Logger.Verbose("Skipping multipart form part with headers '{0}' as it holds no file.", string.Join(", ", headers));
                    return Task.FromResult(true);
                }

                return fileHandler(fileName, partStream);
            });
        }

        public override string ToString()
        {
            return string.Format("[Multipart Form Post File Upload Processor: Processor='{0}']", this.multipartMessageProcessor);
        }

        private static string GetFileName(IDictionary<string, string> headers)
        {
            if (!headers.TryGetValue(ContentDispositionHeader, out string contentDisposition) || !ContentDispositionHeaderValue.TryParse(contentDisposition, out ContentDispositionHeaderValue value))
            {
                return null;
            }

            string fileName = value.FileNameStar ?? value.FileName;

            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            // Browsers quote the file name, and some send the whole client path.
            fileName = fileName.Trim('"');
            int lastSeparator = fileName.LastIndexOfAny(new[] { '\\', '/' });

            return lastSeparator >= 0 ? fileName.Substring(lastSeparator + 1) : fileName;
        }
    }
}
