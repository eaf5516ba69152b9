using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Exchange.WebService;
using XmlReader = System.Xml.XmlReader;
using XmlWriter = System.Xml.XmlWriter;

namespace CaldaVex.Core.Infrastructure.Exchange.Runtime
{
    /// <summary>
    /// See base <see cref="IUserPhotoClient"/> for documentation.
    /// </summary>
    public sealed class UserPhotoClient : IUserPhotoClient
    {
        #region Private Constants

        /// <summary>
        /// The prefix of the SOAP envelope elements.
        /// </summary>
        private const string SoapPrefix = "soap";

        /// <summary>
        /// The XML namespace name for a attribute xmlns.
        /// </summary>
        private const string XmlnsPrefix = "xmlns";

        /// <summary>
        /// The XML element name of the header in which to declare the Exchange server version, see
        /// https://msdn.microsoft.com/en-us/library/office/dd899506(v=exchg.150).aspx for more info.
        /// </summary>
        private const string RequestServerVersionHeader = "RequestServerVersion";

        /// <summary>
        /// The XML attribute name for the version number of a RequestServerVersion header.
        /// </summary>
        private const string VersionAttribute = "Version";

        /// <summary>
        /// The value of a particular exchange server version to ensure all facilities are forward compatible.
        /// </summary>
        private const string ExchangeServerVersionValue = "Exchange2016";

        /// <summary>
        /// The SetUserPhoto request name.
        /// </summary>
        private const string SetUserPhotoMethod = "SetUserPhoto";

        /// <summary>
        /// The SOAP Envelope namespace.
        /// </summary>
        private const string SoapEnvelopeNamespace = @"http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// The types XML schema namespace in exchange.
        /// </summary>
        /// <remarks>
        /// This is defined in the common WSDL.
        /// </remarks>
        private const string XmlSchemaInstanceTypesNamespace = "http://schemas.microsoft.com/exchange/services/2006/types";
        
        /// <summary>
        /// The messages XML schema namespace in exchange.
        /// </summary>
        /// <remarks>
        /// This is defined in the common WSDL.
        /// </remarks>
        private const string XmlSchemaMessgesNamespace = "http://schemas.microsoft.com/exchange/services/2006/messages";
        
        /// <summary>
        /// The minimum stream size that the large object heap will read and write streamed with.
        /// </summary>
        /// <remarks>
        /// We override this as we are not streaming with really large numbers with this call, but need to ensure it is
        /// sync flushed to the main request stream regularly (as the input stream may be too slow to consistently fill
        /// the main request stream) - we also are not allocating huge amounts of large objects so will not trigger LOHs
        /// so we can safely reduce to 80KB.
        /// </remarks>
        private const int LargeObjectHeapThreshold = 81920;
        #endregion

        /// <summary>
        /// The HTTP transport layer for Exchange.
        /// </summary>
        private readonly IExchangeHttpClient exchangeHttpClient;

        /// <summary>
        /// A flag indicating whether this has been initialized.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// The URL to the EWS API for this instance to perform actions on.
        /// </summary>
        private string ewsUrl;

        /// <summary>
        /// The SMTP email address the client has self identified as.
        /// </summary>
        private string emailAddress;

        /// <summary>
        /// Disposal flag for the current instance
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("User Photo Client");

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPhotoClient"/> class.
        /// </summary>
        /// <param name="exchangeHttpClient">The HTTP layer to send requests to Exchange.</param>
        public UserPhotoClient(IExchangeHttpClient exchangeHttpClient)
        {
            AssertionHelper.NotNull(exchangeHttpClient, nameof(exchangeHttpClient));

            this.exchangeHttpClient = exchangeHttpClient;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Only marks the instance as disposed; later Initialize or SetUserPhotoAsync calls
            // will then throw.
            disposalFlag.TrySet();
        }

        /// <inheritdoc/>
        public void Initialize(string exchangeWebservicesUrl, string userEmailAddress)
        {
            AssertionHelper.NotNullOrEmpty(exchangeWebservicesUrl, nameof(exchangeWebservicesUrl));
            AssertionHelper.NotNullOrEmpty(userEmailAddress, nameof(userEmailAddress));

            // Setting up a disposed instance is refused. Calling this again replaces the URL and
            // address.
            disposalFlag.AssertNotDisposed("Unable to initialize the User Photo Client as the instance has been disposed.");
            
            ewsUrl = exchangeWebservicesUrl;
            emailAddress = userEmailAddress;
            isInitialized = true;
        }

        /// <summary>
        /// Sets the user photo. This MUST be initialised first, and often this method should run in a background
        /// thread as it will be blocking for large streams.
        /// </summary>
        /// <param name="content">The content to set as the user photo (different from the FileName property which includes any '
        /// with extension', instead this is actual physical bytes you want to set a user photo with).</param>
        /// <param name="cancellationToken">A cancellation token which can be used to cancel the operation.</param>
        public Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken)
        {
            // Checks run in this order so a null stream or a disposed instance fails before the
            // initialisation check. The disposed message says "initialize" even though this path
            // sets the photo.
            AssertionHelper.NotNull(content, nameof(content));
            disposalFlag.AssertNotDisposed("Unable to initialize the User Photo Client as the instance has been disposed.");

            // Initialize must have stored the EWS URL and email address first. Without it, the
            // request would go to a null URL for a null mailbox.
            if (!isInitialized)
                throw new InvalidOperationException("Could not set the user profile picture as this instance has not been initialised.");

            // Argument checks live in this non-async method so they throw straight to the caller,
            // not inside the returned task.
            return DoSetUserPhotoAsync(content, cancellationToken);
        }

        /// <summary>
        /// Writes the start of the SOAP envelope.
        /// </summary>
        /// <param name="requestXml">The request xml.</param>
        private static async Task WriteSoapEnvelopeStartAsync(XmlWriter requestXml)
        {
            AssertionHelper.NotNull(requestXml, nameof(requestXml));

            // Writes the XML declaration, so this must be the first call on a fresh writer.
            await requestXml.WriteStartDocumentAsync();
            await requestXml.WriteStartElementAsync(SoapPrefix, "Envelope", SoapEnvelopeNamespace);
            // Declares the "t" prefix used by the RequestServerVersion header.
            await requestXml.WriteAttributeStringAsync(XmlnsPrefix, "t", null, XmlSchemaInstanceTypesNamespace);
        }

        /// <summary>
        /// Writes the Soap request headers.
        /// </summary>
        /// <param name="requestXml">The request xml.</param>
        private static async Task WriteSoapHeadersAsync(XmlWriter requestXml)
        {
            AssertionHelper.NotNull(requestXml, nameof(requestXml));

            // Add header with the version of the exchange server
            await requestXml.WriteStartElementAsync(SoapPrefix, "Header", null);
            // The version header uses the "t" prefix declared on the envelope, so the envelope
            // start must be written before the headers.
            await requestXml.WriteStartElementAsync("t", RequestServerVersionHeader, null);
            await requestXml.WriteAttributeStringAsync(null, VersionAttribute, null, ExchangeServerVersionValue);
            await requestXml.WriteEndElementAsync();
            await requestXml.WriteEndElementAsync();
        }
        
        /// <summary>
        /// Writes the end of the SOAP envelope, closing all open start XML element tags.
        /// </summary>
        /// <param name="requestXml">The request xml.</param>
        private static async Task WriteSoapEnvelopeEndAsync(XmlWriter requestXml)
        {
            AssertionHelper.NotNull(requestXml, nameof(requestXml));

            // Two end elements close the Body and the Envelope. The SetUserPhoto element has to be
            // closed by the caller before this runs.
            await requestXml.WriteEndElementAsync();
            await requestXml.WriteEndElementAsync();
            await requestXml.WriteEndDocumentAsync();
        }

        /// <summary>
        /// Writes the upload user photo request to the given stream.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        /// <param name="uploadUserPhotoRequestData">The upload user photo request data.</param>
        private static async Task WriteUploadUserPhotoRequestAsync(Stream stream, UploadUserPhotoRequestData uploadUserPhotoRequestData)
        {
            AssertionHelper.NotNull(stream, nameof(stream));
            AssertionHelper.NotNull(uploadUserPhotoRequestData, nameof(uploadUserPhotoRequestData));

            // Create a new un-indented (to avoid byte corruption) UTF8 encoded XML writer, which doesn't write a byte order
            // mark, and in asynchronous mode
            var writerSettings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Async = true,
                Indent = false
            };
            
            // Disposing the writer closes it, so every element has to be written inside this
            // block.
            using (var requestXml = XmlWriter.Create(stream, writerSettings))
            {
                // Write some basic banner Soap code and asmx internal headers stuff
                await WriteSoapEnvelopeStartAsync(requestXml);
                await WriteSoapHeadersAsync(requestXml);

                // Write the soap body start
                await requestXml.WriteStartElementAsync(SoapPrefix, "Body", null);

                // Setup the tag element with the correct namespace
                await requestXml.WriteStartElementAsync(null, SetUserPhotoMethod, XmlSchemaMessgesNamespace);
                // Redeclares the types prefix on the message element, matching the declaration on
                // the envelope.
                await requestXml.WriteAttributeStringAsync(XmlnsPrefix, "t", null, XmlSchemaInstanceTypesNamespace);

                await requestXml.WriteElementStringAsync(null, "Email", null, uploadUserPhotoRequestData.EmailAddress);
                // The request always sets a UserPhoto; no other photo type is sent.
                await requestXml.WriteElementStringAsync(null, "TypeRequested", null, "UserPhoto");

                // 81920 bytes (80 KB) stays under the 85,000-byte limit at which .NET puts arrays
                // on the large object heap. It also sets how much of the photo is read and
                // Base64-written per pass.
                var buffer = new byte[LargeObjectHeapThreshold];
                await requestXml.WriteStartElementAsync(null, "Content", null);

                int currentWrittenBytes;
                // Streams the photo into the Content element chunk by chunk, so the whole image is
                // never held in memory or in one string.
                do
                {
                    // Read bytes from input stream, and break if all done
                    currentWrittenBytes = await uploadUserPhotoRequestData.Content.ReadAsync(buffer, 0, buffer.Length,
                        uploadUserPhotoRequestData.CancellationToken);
                    
                    // A zero-byte read means the input stream has ended. An empty stream still
                    // produces an empty Content element and a well-formed request.
                    if (currentWrittenBytes == 0)
                        break;

                    // Only the bytes actually read are encoded; a short read must not pick up
                    // stale bytes from the previous pass.
                    await requestXml.WriteBase64Async(buffer, 0, currentWrittenBytes);
                }
                while (currentWrittenBytes > 0);

                await requestXml.WriteEndElementAsync();

                // Write the closing of the Soap tags
                await WriteSoapEnvelopeEndAsync(requestXml);
                // Pushes the closing tags into the request stream before the writer is disposed.
                await requestXml.FlushAsync();
            }
        }

        /// <summary>
        /// Does set the user photo and asserts initialisation.
        /// </summary>
        /// <param name="content">The content to set as the user photo (different from the FileName property which includes any '
        /// with extension', instead this is actual physical bytes you want to set a user photo with).</param>
        /// <param name="cancellationToken">A cancellation token which can be used to cancel the operation.</param>
        private async Task DoSetUserPhotoAsync(Stream content, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(content, nameof(content));

            // Captures the email address from Initialize at send time; a later Initialize call
            // does not affect a request already built.
            var requestData = new UploadUserPhotoRequestData(content, emailAddress, cancellationToken);
            // The request body is written by the callback directly into the HTTP request stream,
            // with requestData carrying the content stream and the token.
            var soapResponse = await exchangeHttpClient.SendRequestAsync(ewsUrl, HttpMethod.Post,
                WriteUploadUserPhotoRequestAsync, requestData, cancellationToken);

            // If the response is empty, we assume it was successful as Exchange does not put back a response like normal.
            if (!string.IsNullOrEmpty(soapResponse))
                VerifyResponse(soapResponse);
        }

        /// <summary>
        /// Verifies the set user photo response and will look for any error responses.
        /// </summary>
        /// <param name="soapResponse">The SOAP response, which should be non-null.</param>
        private void VerifyResponse(string soapResponse)
        {
            AssertionHelper.NotNullOrEmpty(soapResponse, nameof(soapResponse));

            XDocument responseDocument;

            try
            {
                // A non-empty body that is not XML cannot be classified, so it becomes an Unknown
                // failure with the parse error kept as the inner exception.
                responseDocument = XDocument.Parse(soapResponse);
            }
            catch (XmlException ex)
            {
                throw new ExchangeRequestException(
                    $"Failed to set the user photo for user with email '{emailAddress}' as an unexpected error occured and the error response could not be interpreted. See inner exception for details.",
                    ExchangeRequestFailureReason.Unknown, null, ex);
            }
            
            var responseElement = responseDocument.Descendants(XName.Get("SetUserPhotoResponse", XmlSchemaMessgesNamespace)).FirstOrDefault();

            // Only an explicit ResponseClass of "Error" (any case) is treated as failure. A
            // response with no SetUserPhotoResponse element, or any other class, returns as
            // success.
            if (string.Equals(responseElement?.Attribute(XName.Get("ResponseClass"))?.Value, "Error", StringComparison.OrdinalIgnoreCase))
            {
                var errorCode = responseElement.Descendants(XName.Get("ResponseCode", XmlSchemaMessgesNamespace))?.FirstOrDefault()?.Value;
                var messageText = responseElement.Descendants(XName.Get("MessageText", XmlSchemaMessgesNamespace))?.FirstOrDefault()?.Value;

                // A null or unrecognised code falls through to the generic Unknown exception
                // below.
                switch (errorCode)
                {
                    case "ErrorNonExistentMailbox":
                        throw new ExchangeRequestException($"Failed to set the user photo for user with email '{emailAddress}' as the mailbox could not be found.", ExchangeRequestFailureReason.NoMailbox);

                    case "ErrorWrongPhotoContentFormat":
                        throw new ExchangeRequestException($"Failed to set the user photo for user with email '{emailAddress}' as the photo format was invalid or not recognized.", ExchangeRequestFailureReason.InvalidPhotoContentFormat);

                    // This case never reaches the break, because the helper always throws.
                    case "ErrorInternalServerError":
                        ThrowExceptionForInternalServerError(messageText);
                        break;
                }
                
                // All else fails, just throw an exchange request exception for the error back
                throw new ExchangeRequestException($"Failed to set the user photo for user with email '{emailAddress}' as an unexpected error occured: '{errorCode} - {messageText}'.", ExchangeRequestFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Throws the exception for internal server error.
        /// </summary>
        /// <param name="messageText">The message text.</param>
        /// <exception cref="ExchangeRequestException"></exception>
        private void ThrowExceptionForInternalServerError(string messageText)
        {
            // This is a bit hacky, but Exchange can return certain internal server errors when we break limits
            // of Exchange, so we try to make these more descriptive of the actual underlying issue (which generic
            // internal server errors will not do)
            if (messageText?.Contains("exceeds the size limit") == true)
                throw new ExchangeRequestException($"Failed to set the user photo for user with email '{emailAddress}' as the file is too large.", ExchangeRequestFailureReason.UserPhotoTooLarge);

            // Each check looks for a fixed English fragment in the server message text, matched
            // case-sensitively. A message in other wording falls through to the generic
            // RequestError.
            if (messageText?.Contains("doesn't meet the minimum resolution") == true)
                throw new ExchangeRequestException($"Failed to set the user photo for user with email '{emailAddress}' as the file is too small.", ExchangeRequestFailureReason.UserPhotoTooSmall);

            if (messageText?.Contains("isn't an image") == true)
                throw new ExchangeRequestException($"Failed to set the user photo for user with email '{emailAddress}' as the file provided isn't an image.", ExchangeRequestFailureReason.UserPhotoNotAnImage);

            // Still nothing? Just throw internal server generic
            throw new ExchangeRequestException($"Failed to set the user photo for user with email '{emailAddress}' as an Exchange internal server error occured: '{messageText}'.", ExchangeRequestFailureReason.RequestError);
        }
    }
}
