/*
 * Sends file chunk downloads and uploads to a SOAP 1.2 web service over HTTP POST, and turns its
 * HTTP status codes into typed file transfer exceptions. Each public method packs its arguments
 * into a request data object. It then hands the HTTP client a static writer delegate that streams
 * the SOAP envelope into the request body, so no complete XML document is built in memory.
 * Downloads return the still-open response, wrapped in an XML content stream and a download byte
 * counter, and the caller owns it. Uploads pass the chunk through an upload counter, base64-encode
 * it into the envelope, and report how many bytes the writer actually read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.StreamHandling;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
    /// <summary>
    /// Holds only the readonly collaborators set in the constructor; all per-request state lives in
    /// the request data objects.
    /// </summary>
    internal class FileTransferClient : IFileTransferClient
    {
        /// <summary>
        /// SOAP 1.2 content type, sent on both the download and the upload POST.
        /// </summary>
        private const string RequestContentType = "application/soap+xml";

        /// <summary>
        /// Response element name given to XmlWebBinaryContentStream together with the expected byte
        /// count.
        /// </summary>
        private const string DownloadChunkResultNodeName = "DownloadChunkResult";

        // These namespaces are defined by OC.
        private const string SoapPrefix = "soap12";
        /// <summary>
        /// Used as the prefix with a null namespace in WriteAttributeStringAsync, so the xsi and
        /// xsd attributes become namespace declarations on the envelope.
        /// </summary>
        private const string XmlnsPrefix = "xmlns";
        /// <summary>
        /// Bound to the soap12 prefix on Envelope; Body passes a null namespace and gets it by
        /// prefix lookup.
        /// </summary>
        private const string SoapEnvelopeNamespace = "http://www.w3.org/2003/05/soap-envelope";
        private const string XmlSchemaInstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";
        private const string XmlSchemaNamespace = "http://www.w3.org/2001/XMLSchema";
        /// <summary>
        /// Default namespace of the DownloadChunk and AppendChunk operation elements.
        /// </summary>
        private const string MicrosoftNamespace = "http://www.microsoft.com";
        /// <summary>
        /// The size of the buffer used to read the upload chunk.
        /// </summary>
        private const int LargeObjectHeapThreshold = 81920;

        /// <summary>
        /// Sends the push-stream POSTs; each response is disposed here, except the one from a
        /// successful download.
        /// </summary>
        private readonly IHttpClient httpClient;

        /// <summary>
        /// Used only to read SOAP fault bodies from 500 responses.
        /// </summary>
        private readonly IAsyncStreamReader streamReader;

        /// <summary>
        /// Supplies BytesDownloadedCounter for downloads and BytesUploadedCounter for uploads.
        /// </summary>
        private readonly PerformanceCounterBundle counterBundle;

        /// <summary>
        /// Wraps the download and upload streams together with the matching counter from
        /// counterBundle.
        /// </summary>
        private readonly IPerformanceCounterStreamFactory performanceCounterStreamFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileTransferClient"/> class.
        /// </summary>
        public FileTransferClient(IHttpClient httpClient, IAsyncStreamReader streamReader, PerformanceCounterBundle counterBundle, IPerformanceCounterStreamFactory performanceCounterStreamFactory)
        {
            AssertionHelper.NotNull(httpClient, nameof(httpClient));
            AssertionHelper.NotNull(streamReader, nameof(streamReader));
            AssertionHelper.NotNull(counterBundle, nameof(counterBundle));
            AssertionHelper.NotNull(performanceCounterStreamFactory, nameof(performanceCounterStreamFactory));

            this.httpClient = httpClient;
            this.streamReader = streamReader;
            this.counterBundle = counterBundle;
            this.performanceCounterStreamFactory = performanceCounterStreamFactory;
        }

        /// <inheritdoc />
        public async Task<Stream> DownloadChunkAsync(string url, string token, string groupId, string repositoryFileName, long offset, int count, CancellationToken cancellationToken)
        {
            // url is not checked here; a null url makes new Uri throw ArgumentNullException, which
            // the ArgumentException handler below maps to an Unknown failure.
            AssertionHelper.NotNullOrEmpty(token, nameof(token));
            AssertionHelper.NotNullOrEmpty(groupId, nameof(groupId));
            AssertionHelper.NotNullOrEmpty(repositoryFileName, nameof(repositoryFileName));
            // offset is a long but is held to 0..int.MaxValue, and count must be at least 1, so an
            // empty chunk can't be requested.
            AssertionHelper.InRange(0, int.MaxValue, offset, nameof(offset));
            AssertionHelper.InRange(1, int.MaxValue, count, nameof(count));

            try
            {
                var requestData = new DownloadChunkRequestData(token, groupId, repositoryFileName, offset, count);
                var uri = new Uri(url);
                
                // No extra headers are sent; the body is written by WriteDownloadChunkRequestAsync
                // from requestData rather than from a prebuilt buffer.
                var request = new HttpPushStreamRequestData<DownloadChunkRequestData>(
                    HttpMethod.Post,
                    uri,
                    new Dictionary<string, string>(),
                    WriteDownloadChunkRequestAsync,
                    MediaTypeHeaderValue.Parse(RequestContentType),
                    requestData);

                // From here the response belongs to this method until it is either returned inside
                // a stream or disposed by the catch below.
                HttpStreamResponseData response = await this.httpClient.SendRequestAsync(request, cancellationToken);

                // Any throw in this block, including every non-OK status case, disposes the
                // response before rethrowing, so only the OK path leaves it open.
                try
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            Logger.Verbose("Completing the download of file '{0}' in group '{1}' by generating a XML web binary content stream with response '{2}'.", repositoryFileName, groupId, response);

                            // The response is not disposed on this path: it is handed to the
                            // returned stream, so disposing the returned stream falls to the
                            // caller.
                            var webBinaryStream = new XmlWebBinaryContentStream(response, count, FileTransferClient.DownloadChunkResultNodeName);
                            return this.performanceCounterStreamFactory.CreatePerformanceCounterStream(webBinaryStream, this.counterBundle.BytesDownloadedCounter);

                        // Status mapping: 400 and 405 are Protocol failures; 403, 404 and any
                        // status not listed are Communication failures.
                        case HttpStatusCode.BadRequest:
                            throw new FileTransferWebOperationException($"Failed to download chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the request was not valid.", null, FileTransferWebOperationFailureReason.Protocol);
                        case HttpStatusCode.Forbidden:
                            throw new FileTransferWebOperationException($"Failed to download chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the requested resource is forbidden.", null, FileTransferWebOperationFailureReason.Communication);
                        case HttpStatusCode.MethodNotAllowed:
                            throw new FileTransferWebOperationException($"Failed to download chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the requested method is not allowed.", null, FileTransferWebOperationFailureReason.Protocol);
                        case HttpStatusCode.NotFound:
                            throw new FileTransferWebOperationException($"Failed to download chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the requested resource could not be found.", null, FileTransferWebOperationFailureReason.Communication);
                        // A 500 is treated as a SOAP fault, and its body text goes into a
                        // FileTransferWebOperationSoapException with reason NotFound; if the body
                        // can't be read, the detail is null.
                        case HttpStatusCode.InternalServerError:
                            var soapDetail = await this.ReadSoapFaultMessageAsStringAsyc(response.Data);
                            throw new FileTransferWebOperationSoapException($"Failed to download chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the requested file could not be found.", null, FileTransferWebOperationFailureReason.NotFound, soapDetail);
                        default:
                            throw new FileTransferWebOperationException($"Failed to download chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as an error occurred whilst making the request.", null, FileTransferWebOperationFailureReason.Communication);
                    }
                }
                catch
                {
                    // Also reached when reading the fault body throws, so the response is released
                    // on every failure.
                    response.Dispose();
                    throw;
                }
            }
            catch (CaldaVex.Core.Common.Network.Http.HttpRequestException exception)
            {
                // Fully qualified because System.Net.Http, also imported, has its own
                // HttpRequestException; only this library's type is caught, and it becomes a
                // Communication failure with the original as inner exception.
                throw new FileTransferWebOperationException($"Failed to send the request to download chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as an error occurred during the communication with the URL '{url}'. See the inner exception for details.", exception, FileTransferWebOperationFailureReason.Communication);
            }
            catch (ArgumentException exception)
            {
                throw new FileTransferWebOperationException($"Failed to send the request to download chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as one of the given arguments were invalid. See the inner exception for details.", exception, FileTransferWebOperationFailureReason.Unknown);
            }
            catch (TimeoutException exception)
            {
                // A timeout keeps its TimeoutException type and only gains context, so callers
                // catching TimeoutException still see it; cancellation is not caught in this
                // method.
                throw new TimeoutException($"Failed to send the request to download chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the request timed out. See the inner exception for details.", exception);
            }
        }

        /// <inheritdoc />
        public async Task<long> AppendChunkAsync(string url, string token, string groupId, string repositoryFileName, Stream chunkContent, long chunkSize, long offset, long fileLength, long maxFileSize, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNullOrEmpty(token, nameof(token));
            AssertionHelper.NotNullOrEmpty(groupId, nameof(groupId));
            AssertionHelper.NotNullOrEmpty(repositoryFileName, nameof(repositoryFileName));
            // chunkSize may be 0; passed through as ChunkSize, that skips the write loop, so 0
            // bytes are reported.
            AssertionHelper.NotNull(chunkContent, nameof(chunkContent));
            // The int.MaxValue cap matters because the write loop casts ChunkSize to int when
            // sizing each read.
            AssertionHelper.InRange(0, int.MaxValue, chunkSize, nameof(chunkSize));
            AssertionHelper.InRange(0, int.MaxValue, offset, nameof(offset));
            AssertionHelper.InRange(0, int.MaxValue, fileLength, nameof(fileLength));
            AssertionHelper.InRange(0, int.MaxValue, maxFileSize, nameof(maxFileSize));

            try
            {
                // The counter stream sits between chunkContent and the body writer, so upload
                // bytes are counted as the writer reads them.
                var counterStream = this.performanceCounterStreamFactory.CreatePerformanceCounterStream(chunkContent, this.counterBundle.BytesUploadedCounter);
                // The body writer reads this object and afterwards sets BytesWritten on it, which
                // the OK case returns.
                var appendChunkRequestData = new AppendChunkRequestData(token, groupId, repositoryFileName, counterStream, chunkSize, offset, fileLength, maxFileSize);

                var uri = new Uri(url);

                // The body comes from WriteAppendChunkRequestAsync, which streams the chunk into
                // the envelope in buffer-sized pieces instead of holding the whole upload.
                var request = new HttpPushStreamRequestData<AppendChunkRequestData>(
                    HttpMethod.Post,
                    uri,
                    new Dictionary<string, string>(),
                    WriteAppendChunkRequestAsync,
                    MediaTypeHeaderValue.Parse(RequestContentType),
                    appendChunkRequestData);

                // The using disposes the response on every path, including the throwing status
                // cases, since nothing returned depends on it.
                using (var response = await this.httpClient.SendRequestAsync(request, cancellationToken))
                {
                    switch (response.StatusCode)
                    {
                        // BytesWritten is what the writer actually read and encoded; it can be
                        // less than chunkSize when chunkContent ends early.
                        case HttpStatusCode.OK:
                            Logger.Verbose("Completing the appending of file '{0}' in group '{1}' by returning the total bytes written '{2}'.", repositoryFileName, groupId, appendChunkRequestData.BytesWritten);
                            return appendChunkRequestData.BytesWritten;

                        // Same mapping as in DownloadChunkAsync: 400 and 405 are Protocol; 403,
                        // 404 and unlisted codes are Communication; 500 is a SOAP fault with
                        // reason NotFound.
                        case HttpStatusCode.BadRequest:
                            throw new FileTransferWebOperationException($"Failed to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the request was not valid.", null, FileTransferWebOperationFailureReason.Protocol);
                        case HttpStatusCode.Forbidden:
                            throw new FileTransferWebOperationException($"Failed to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the requested resource is forbidden.", null, FileTransferWebOperationFailureReason.Communication);
                        case HttpStatusCode.MethodNotAllowed:
                            throw new FileTransferWebOperationException($"Failed to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the requested method is not allowed.", null, FileTransferWebOperationFailureReason.Protocol);
                        case HttpStatusCode.NotFound:
                            throw new FileTransferWebOperationException($"Failed to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the requested resource could not be found.", null, FileTransferWebOperationFailureReason.Communication);
                        case HttpStatusCode.InternalServerError:
                            var soapDetail = await this.ReadSoapFaultMessageAsStringAsyc(response.Data);
                            throw new FileTransferWebOperationSoapException($"Failed to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the requested file could not be found.", null, FileTransferWebOperationFailureReason.NotFound, soapDetail);
                        default:
                            throw new FileTransferWebOperationException($"Failed to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as an error occurred whilst making the request.", null, FileTransferWebOperationFailureReason.Communication);
                    }
                }
            }
            catch (ArgumentNullException exception)
            {
                // ArgumentNullException derives from ArgumentException, so its handler has to come
                // first or the compiler rejects it as unreachable; both map to Unknown.
                throw new FileTransferWebOperationException($"Failed to send the request to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as one of the given arguments was null. See the inner exception for details.", exception, FileTransferWebOperationFailureReason.Unknown);
            }
            catch (ArgumentException exception)
            {
                throw new FileTransferWebOperationException($"Failed to send the request to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as one of the given arguments was invalid. See the inner exception for details.", exception, FileTransferWebOperationFailureReason.Unknown);
            }
            catch (ObjectDisposedException exception)
            {
                throw new FileTransferWebOperationException($"Failed to send the request to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the current instance was disposed of. See the inner exception for details.", exception, FileTransferWebOperationFailureReason.Unknown);
            }
            catch (CaldaVex.Core.Common.Network.Http.HttpRequestException exception)
            {
                // As in DownloadChunkAsync, only this library's HttpRequestException is caught
                // here, not the System.Net.Http one.
                throw new FileTransferWebOperationException($"Failed to send the request to append chunk for file '{repositoryFileName} in group '{groupId}' with token '{token}' as an error occurred during the communication with the URL '{url}'. See the inner exception for details.", exception, FileTransferWebOperationFailureReason.Communication);
            }
            catch (OperationCanceledException exception)
            {
                // Unlike DownloadChunkAsync, cancellation is rewrapped here, so callers get a
                // FileTransferWebOperationException with reason Unknown instead of an
                // OperationCanceledException.
                throw new FileTransferWebOperationException($"Failed to send the request to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the operation was cancelled. See the inner exception for details.", exception, FileTransferWebOperationFailureReason.Unknown);
            }
            catch (InvalidOperationException exception)
            {
                throw new FileTransferWebOperationException($"Failed to send the request to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the operation is invalid in the current state. See the inner exception for details.", exception, FileTransferWebOperationFailureReason.Unknown);
            }
            catch (XmlException exception)
            {
                throw new FileTransferWebOperationException($"Failed to send the request to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as there are invalid characters in the content. See the inner exception for details.", exception, FileTransferWebOperationFailureReason.Unknown);
            }
            catch (TimeoutException exception)
            {
                // As in DownloadChunkAsync, a timeout keeps its type and gains context.
                throw new TimeoutException($"Failed to send the request to append chunk for file '{repositoryFileName}' in group '{groupId}' with token '{token}' as the request timed out. See the inner exception for details.", exception);
            }
        }

        /// <summary>
        /// Write the start of the SOAP envelope.
        /// </summary>
        private static async Task WriteSoapEnvelopeStartAsync(XmlWriter requestXml)
        {
            // Writes the XML declaration, then soap12:Envelope with the xsi and xsd declarations,
            // then soap12:Body, which is left open for the operation element.
            await requestXml.WriteStartDocumentAsync();
            await requestXml.WriteStartElementAsync(FileTransferClient.SoapPrefix, "Envelope", FileTransferClient.SoapEnvelopeNamespace);
            await requestXml.WriteAttributeStringAsync(FileTransferClient.XmlnsPrefix, "xsi", null, FileTransferClient.XmlSchemaInstanceNamespace);
            await requestXml.WriteAttributeStringAsync(FileTransferClient.XmlnsPrefix, "xsd", null, FileTransferClient.XmlSchemaNamespace);
            await requestXml.WriteStartElementAsync(FileTransferClient.SoapPrefix, "Body", null);
        }

        /// <summary>
        /// Write the end of the SOAP envelope.
        /// </summary>
        private static async Task WriteSoapEnvelopeEndAsync(XmlWriter requestXml)
        {
            // These two calls close Body and Envelope, so the caller must have closed its
            // operation element first.
            await requestXml.WriteEndElementAsync();
            await requestXml.WriteEndElementAsync();
            await requestXml.WriteEndDocumentAsync();
        }

        /// <summary>
        /// Writes the contents of a DownloadChunk web request to the given stream asynchronously.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        /// <param name="requestData">The data to form the request from.</param>
        private static async Task WriteDownloadChunkRequestAsync(Stream stream, DownloadChunkRequestData requestData)
        {
            // UTF-8 without a byte order mark and with no indentation; Async must be true, or the
            // writer's async methods throw InvalidOperationException.
            var settings = new XmlWriterSettings
            {
                // Specifying false to the UTF8 encoding represents that we do not want the
                // encoded string to have the byte order mark.
                Encoding = new UTF8Encoding(false),
                Async = true,
                Indent = false
            };

            // CloseOutput keeps its default of false, so disposing the writer leaves the request
            // stream open for the HTTP client.
            using (var requestXml = XmlWriter.Create(stream, settings))
            {
                await FileTransferClient.WriteSoapEnvelopeStartAsync(requestXml);

                // Write the DownloadChunk operation
                await requestXml.WriteStartElementAsync(null, "DownloadChunk", FileTransferClient.MicrosoftNamespace);

                // One XML element for each of the parameters accepted. Order is important.
                await requestXml.WriteElementStringAsync(null, "token", null, requestData.Token);
                // The wire names differ from the C# ones: GroupId is sent as channelId,
                // RepositoryFileName as reposFileName, and BufferSize as bufferSize.
                await requestXml.WriteElementStringAsync(null, "channelId", null, requestData.GroupId);
                await requestXml.WriteElementStringAsync(null, "reposFileName", null, requestData.RepositoryFileName);
                await requestXml.WriteElementStringAsync(null, "offset", null, requestData.Offset.ToString());
                await requestXml.WriteElementStringAsync(null, "bufferSize", null, requestData.BufferSize.ToString());

                // End of DownloadChunk operation
                await requestXml.WriteEndElementAsync();

                await FileTransferClient.WriteSoapEnvelopeEndAsync(requestXml);

                // Ensure that all of the data is flushed through and released from any buffers it may
                // have been written to. This will also happen when the using block ends, but calling
                // it to be safe.
                await requestXml.FlushAsync();
            }
        }

        /// <summary>
        /// Writes the contents of an AppendChunk web request to the given stream asynchronously.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        /// <param name="appendChunkRequestData">The data to form the request from.</param>
        private static async Task WriteAppendChunkRequestAsync(Stream stream, AppendChunkRequestData appendChunkRequestData)
        {
            // Counts the bytes read from ChunkContent and base64-written; it is copied to
            // BytesWritten only after the whole envelope is written.
            var totalWrittenBytes = 0;

            var settings = new XmlWriterSettings
            {
                // Specifying false to the UTF8 encoding represents that we do not want the
                // encoded string to have the byte order mark.
                Encoding = new UTF8Encoding(false),
                Async = true,
                Indent = false
            };

            // As in the download writer, the request stream stays open after this writer is
            // disposed.
            using (var requestXml = XmlWriter.Create(stream, settings))
            {
                await FileTransferClient.WriteSoapEnvelopeStartAsync(requestXml);

                // Start of AppendChunk operation
                await requestXml.WriteStartElementAsync(null, "AppendChunk", FileTransferClient.MicrosoftNamespace);

                // One XML element for each of the parameters accepted. Order is important.
                await requestXml.WriteElementStringAsync(null, "token", null, appendChunkRequestData.Token);
                // GroupId goes out as channelId and RepositoryFileName as uniqueFilename, not the
                // reposFileName used by DownloadChunk.
                await requestXml.WriteElementStringAsync(null, "channelId", null, appendChunkRequestData.GroupId);
                await requestXml.WriteElementStringAsync(null, "uniqueFilename", null, appendChunkRequestData.RepositoryFileName);

                // Write the beginning of the file chunk element.
                await requestXml.WriteStartElementAsync(null, "fileChunk", null);

                // Write the file stream as if it were XML encoded.
                var buffer = new byte[FileTransferClient.LargeObjectHeapThreshold];

                // Each pass reads at most the bytes still owed into an 81920-byte buffer, which
                // stays below the 85000-byte large object heap limit of .NET; a short read just
                // leads to another pass. Example: ChunkSize 200000 takes reads of 81920, 81920 and
                // 36160 bytes, which ends the loop with totalWrittenBytes at 200000.
                while (totalWrittenBytes < appendChunkRequestData.ChunkSize)
                {
                    // Read the next chunk of data from stream
                    var readBytes = await appendChunkRequestData.ChunkContent.ReadAsync(buffer, 0, Math.Min(buffer.Length, (int) appendChunkRequestData.ChunkSize - totalWrittenBytes));

                    // Stop the progression of the loop when no bytes are read. This would occur if the underlying
                    // uploaded file (from the client) is less than the ChunkSize requested.
                    if (readBytes == 0)
                    {
                        // A short stream raises no error: fileChunk simply holds fewer bytes, and
                        // BytesWritten reports the real count.
                        break;
                    }

                    // Update the total bytes our of all chunks we have written to SIP.
                    totalWrittenBytes = (totalWrittenBytes + readBytes);

                    // If the value to write to the repository exceeds the maximum size of the entire file then throw
                    if (appendChunkRequestData.Offset + totalWrittenBytes > appendChunkRequestData.MaxFileSize)
                    {
                        // The limit is checked after each read and before that buffer is encoded.
                        // Example: with Offset 900000, MaxFileSize 1000000 and ChunkSize 200000,
                        // the first read reaches 981920 and passes, and the second reaches 1063840
                        // and throws, so only the first 81920 bytes were written and BytesWritten
                        // is never set.
                        var message = $"Size of '{appendChunkRequestData.RepositoryFileName}' has exceeded the maximum upload size of {appendChunkRequestData.MaxFileSize} bytes.";
                        throw new FileTransferWebOperationException(message, null, FileTransferWebOperationFailureReason.SizeLimitExceeded);
                    }
                    
                    // Write the base64 encoded data to the XML element that was started above.
                    await requestXml.WriteBase64Async(buffer, 0, readBytes);
                }

                // End of file chunk element
                await requestXml.WriteEndElementAsync();
                
                await requestXml.WriteElementStringAsync(null, "offset", null, appendChunkRequestData.Offset.ToString());
                await requestXml.WriteElementStringAsync(null, "fileLength", null, appendChunkRequestData.FileSize.ToString());

                // End of append chunk operation
                await requestXml.WriteEndElementAsync();

                await FileTransferClient.WriteSoapEnvelopeEndAsync(requestXml);
                
                // Ensure that all of the data is flushed through and released from any buffers it may
                // have been written to. This will also happen when the using block ends, but calling
                // it to be safe.
                await requestXml.FlushAsync();
            }

            // Set only after the envelope is complete and the writer disposed, so AppendChunkAsync
            // reads a final count; if anything above throws, BytesWritten keeps its earlier value.
            appendChunkRequestData.BytesWritten = totalWrittenBytes;
        }

        /// <summary>
        /// Reads a <see cref="Stream"/> containing the SOAP fault messages as a string asynchronously.
        /// </summary>
        /// <param name="faultMessage">The stream of bytes to convert to a string.</param>
        /// <returns>A <see cref="Task{T}"/> representing the asynchronous operation to read the string.</returns>
        /// <remarks>The string returned by the task is <value>null</value> if there was a problem reading the stream of data.</remarks>
        private async Task<string> ReadSoapFaultMessageAsStringAsyc(Stream faultMessage)
        {
            // A null stream fails the assertion rather than yielding null; only
            // StreamHandlingException from the reader turns into a null result.
            AssertionHelper.NotNull(faultMessage, nameof(faultMessage));

            try
            {
                // Reads the whole fault body as UTF-8 text.
                return await this.streamReader.ReadToEndAsync(faultMessage, Encoding.UTF8, false, false);
            }
            catch (StreamHandlingException)
            {
                // Returning null lets the caller still throw its SOAP exception when the fault
                // body can't be read, just without detail.
                return null;
            }
        }
    }
}
