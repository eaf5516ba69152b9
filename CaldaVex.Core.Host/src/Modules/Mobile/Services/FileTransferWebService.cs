using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Throttling;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.StreamHandling;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.FrontEnd.UserServices.Session;
using CaldaVex.Core.Host.Transport;

namespace CaldaVex.Core.Host.Modules.Mobile.Services
{
    /// <summary>
    /// The file transfer service of a client module: serves the links a session hands its client (a chat's file, its
    /// thumbnail, a user's photo) and takes the files a client uploads to a chat and the photo it sets for its user.
    /// Downloads name the session by its file download session ID and carry a signed token; an upload names the
    /// session, the chat and the file in its query string, a photo the session. A failure is answered with an
    /// <see cref="ErrorResponse"/> in the client protocol's JSON.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="true"/>
    [ServiceContract]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public sealed class FileTransferWebService
    {
        /// <summary>
        /// The longest side of a thumbnail, in pixels.
        /// </summary>
        private const int ThumbnailMaximumSize = 256;

        /// <summary>
        /// The media type of the service's JSON answers.
        /// </summary>
        private const string JsonContentType = "application/json; charset=utf-8";

        /// <summary>
        /// The media type of a file whose type is not known.
        /// </summary>
        private const string BinaryContentType = "application/octet-stream";

        /// <summary>
        /// The sessions of the client module.
        /// </summary>
        private readonly IUserServicesSessionsManager sessionsManager;

        /// <summary>
        /// Reads the tokens of file download links.
        /// </summary>
        private readonly IFileDownloadTokenHandler fileDownloadTokenHandler;

        /// <summary>
        /// Reads the tokens of user photo links.
        /// </summary>
        private readonly IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler;

        /// <summary>
        /// Decides which files get a thumbnail.
        /// </summary>
        private readonly ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatPolicy;

        /// <summary>
        /// Writes the answers in the client protocol's JSON.
        /// </summary>
        private readonly JsonClientProtocolCodec codec = new JsonClientProtocolCodec();


        /// <summary>
        /// Constructs the service.
        /// </summary>
        /// <param name="sessionsManager">The sessions of the client module.</param>
        /// <param name="fileDownloadTokenHandler">Reads the tokens of file download links.</param>
        /// <param name="userPhotoDownloadTokenHandler">Reads the tokens of user photo links.</param>
        /// <param name="supportedThumbnailImageFormatPolicy">Decides which files get a thumbnail.</param>
        public FileTransferWebService(
            IUserServicesSessionsManager sessionsManager,
            IFileDownloadTokenHandler fileDownloadTokenHandler,
            IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler,
            ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatPolicy)
        {
            // Assertions
            AssertionHelper.NotNull(sessionsManager, "sessionsManager");
            AssertionHelper.NotNull(fileDownloadTokenHandler, "fileDownloadTokenHandler");
            AssertionHelper.NotNull(userPhotoDownloadTokenHandler, "userPhotoDownloadTokenHandler");
            AssertionHelper.NotNull(supportedThumbnailImageFormatPolicy, "supportedThumbnailImageFormatPolicy");

            this.sessionsManager = sessionsManager;
            this.fileDownloadTokenHandler = fileDownloadTokenHandler;
            this.userPhotoDownloadTokenHandler = userPhotoDownloadTokenHandler;
            this.supportedThumbnailImageFormatPolicy = supportedThumbnailImageFormatPolicy;
        }

        /// <summary>
        /// Sends a chat's file (<c>GET DownloadFileAttachment?filetoken=..&amp;filedownloadsessionid=..</c>) with its
        /// name and length.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DownloadFileAttachment")]
        public Stream DownloadFileAttachment()
        {
            return Answer(nameof(DownloadFileAttachment), null);
        }

        /// <summary>
        /// Sends the thumbnail of a chat's image file (<c>GET DownloadThumbnail?filetoken=..&amp;filedownloadsessionid=..</c>)
        /// as a PNG image.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DownloadThumbnail")]
        public Stream DownloadThumbnail()
        {
            return Answer(nameof(DownloadThumbnail), null);
        }

        /// <summary>
        /// Sends a user's photo (<c>GET DownloadUserPhoto?token=..&amp;filedownloadsessionId=..</c>) with its media type.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DownloadUserPhoto")]
        public Stream DownloadUserPhoto()
        {
            return Answer(nameof(DownloadUserPhoto), null);
        }

        /// <summary>
        /// Uploads the request's body as a file to a chat (<c>POST UploadFile?sessionid=..&amp;chatid=..&amp;filename=..</c>)
        /// and answers the upload's result, whose file ID the client then sends in an uploaded file message part.
        /// </summary>
        /// <param name="content">The file's content.</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UploadFile")]
        public Stream UploadFile(Stream content)
        {
            return Answer(nameof(UploadFile), content);
        }

        /// <summary>
        /// Sets the photo of a session's user to the request's body, an image (<c>POST SetUserPhoto?sessionid=..</c>); the
        /// users who see the session's user then get a link to it.
        /// </summary>
        /// <param name="content">The photo's content.</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SetUserPhoto")]
        public Stream SetUserPhoto(Stream content)
        {
            return Answer(nameof(SetUserPhoto), content);
        }

        /// <summary>
        /// Answers a request to one of the service's operations.
        /// </summary>
        /// <param name="operation">The operation's name, the last segment of the request's path.</param>
        /// <param name="query">The request's query string values; their names are read in any letter case.</param>
        /// <param name="content">The request's body, or <see langword="null"/>.</param>
        /// <returns>The reply; its transfer is to be told once its content has been sent.</returns>
        public async Task<FileTransferReply> HandleAsync(string operation, NameValueCollection query, Stream content)
        {
            // Assertions
            AssertionHelper.NotNull(operation, "operation");
            AssertionHelper.NotNull(query, "query");

            var values = query.AllKeys.Where(key => key != null).ToDictionary(key => key, key => query[key], StringComparer.OrdinalIgnoreCase);
            Func<string, string> get = name => values.TryGetValue(name, out string value) ? value : null;
            Logger.Verbose("Answering file transfer request '{0}'.", operation);
            switch (operation.ToLowerInvariant())
            {
                case "downloadfileattachment":
                    return await DownloadFileAsync(get("filetoken"), get("filedownloadsessionid"), false);
                case "downloadthumbnail":
                    return await DownloadFileAsync(get("filetoken"), get("filedownloadsessionid"), true);
                case "downloaduserphoto":
                    return await DownloadUserPhotoAsync(get("token"), get("filedownloadsessionid"));
                case "uploadfile":
                    return await UploadFileAsync(get("sessionid"), get("chatid"), get("filename"), content ?? Stream.Null);
                case "setuserphoto":
                    return await SetUserPhotoAsync(get("sessionid"), content ?? Stream.Null);
                default:
                    return new FileTransferReply(HttpStatusCode.NotFound, BinaryContentType, Stream.Null, 0, null, null);
            }
        }

        /// <summary>
        /// Answers a plain HTTP request that a client sent on a WebSocket listener's port: reads its request line and
        /// body, answers the operation its path names below the base path and closes the exchange.
        /// </summary>
        /// <param name="basePath">The path the service's operations are below.</param>
        /// <param name="requestLine">The request line.</param>
        /// <param name="headers">The request's headers.</param>
        /// <param name="stream">The connection's stream past the headers.</param>
        public async Task AnswerAsync(string basePath, string requestLine, IDictionary<string, string> headers, Stream stream)
        {
            // Assertions
            AssertionHelper.NotNull(basePath, "basePath");
            AssertionHelper.NotNull(requestLine, "requestLine");
            AssertionHelper.NotNull(headers, "headers");
            AssertionHelper.NotNull(stream, "stream");

            string[] parts = requestLine.Split(' ');
            string target = parts.Length > 1 ? parts[1] : string.Empty;
            int queryStart = target.IndexOf('?');
            string path = queryStart < 0 ? target : target.Substring(0, queryStart);
            string prefix = "/" + basePath.Trim('/') + (basePath.Trim('/').Length == 0 ? string.Empty : "/");
            var content = new MemoryStream();
            if (headers.TryGetValue("Content-Length", out string length) && long.TryParse(length, out long contentLength))
            {
                await CopyAsync(stream, content, contentLength);
                content.Position = 0;
            }

            FileTransferReply reply = path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && path.IndexOf('/', prefix.Length) < 0
                ? await HandleAsync(path.Substring(prefix.Length), HttpUtility.ParseQueryString(queryStart < 0 ? string.Empty : target.Substring(queryStart + 1)), content)
                : new FileTransferReply(HttpStatusCode.NotFound, BinaryContentType, Stream.Null, 0, null, null);
            using (reply.Content)
            {
                var head = new StringBuilder().AppendFormat("HTTP/1.1 {0} {1}\r\nConnection: close\r\nContent-Type: {2}\r\n", (int)reply.StatusCode, HttpWorkerRequest.GetStatusDescription((int)reply.StatusCode), reply.ContentType);
                head.Append(reply.ContentLength == null ? string.Empty : "Content-Length: " + reply.ContentLength + "\r\n");
                head.Append(reply.ContentDisposition == null ? string.Empty : "Content-Disposition: " + reply.ContentDisposition + "\r\n");
                byte[] headBytes = Encoding.ASCII.GetBytes(head.Append("\r\n").ToString());
                await stream.WriteAsync(headBytes, 0, headBytes.Length);
                await reply.Content.CopyToAsync(stream);
                await stream.FlushAsync();
                reply.NotifyOfCompletion();
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return String.Format("[File Transfer Web Service: Sessions Manager='{0}']", this.sessionsManager);
        }

        /// <summary>
        /// Answers the current WCF request.
        /// </summary>
        private Stream Answer(string operation, Stream content)
        {
            var context = WebOperationContext.Current;
            FileTransferReply reply = HandleAsync(operation, context.IncomingRequest.UriTemplateMatch.QueryParameters, content).GetAwaiter().GetResult();
            var response = context.OutgoingResponse;
            response.StatusCode = reply.StatusCode;
            response.StatusDescription = HttpWorkerRequest.GetStatusDescription((int)reply.StatusCode);
            response.ContentType = reply.ContentType;
            if (reply.ContentLength != null)
            {
                response.ContentLength = reply.ContentLength.Value;
            }
            if (reply.ContentDisposition != null)
            {
                response.Headers["Content-Disposition"] = reply.ContentDisposition;
            }
            return new CompletionNotifyingStream(reply);
        }

        /// <summary>
        /// Starts a chat file's download and answers the file, or its thumbnail.
        /// </summary>
        private async Task<FileTransferReply> DownloadFileAsync(string fileToken, string fileDownloadSessionId, bool isThumbnail)
        {
            FileDownloadParameters parameters;
            try
            {
                parameters = this.fileDownloadTokenHandler.GetFileDownloadParameters(fileToken);
            }
            catch (ArgumentException e)
            {
                return Fail(ErrorType.FileDownloadFailed, ErrorCode.InvalidDownloadUrl, e);
            }

            IUserServicesSession session = GetSessionByFileDownloadSessionId(fileDownloadSessionId);
            if (session == null)
            {
                return Fail(ErrorType.FileDownloadFailed, ErrorCode.InvalidSessionId, null);
            }

            FileDownloadInitializationResult result;
            try
            {
                result = await session.FileTransferManager.InitializeFileDownloadAsync(parameters.FileId, parameters.ChatId);
            }
            catch (FileDownloadInitializationException e)
            {
                return Fail(ErrorType.FileDownloadFailed, GetErrorCode(e.FailureReason), e);
            }

            Logger.Verbose("Sending '{0}' of session '{1}'.", result, session);
            return isThumbnail
                ? CreateThumbnail(result)
                : new FileTransferReply(HttpStatusCode.OK, BinaryContentType, result.FileContent, result.FileContentLengthBytes, result.FileName, result.NotifyOfCompletion);
        }

        /// <summary>
        /// Makes the thumbnail of a downloaded image file, no larger than <see cref="ThumbnailMaximumSize"/> on each side,
        /// when the thumbnail policy offers one for the file.
        /// </summary>
        private FileTransferReply CreateThumbnail(FileDownloadInitializationResult result)
        {
            var original = new MemoryStream();
            try
            {
                if (!this.supportedThumbnailImageFormatPolicy.IsImageThumbnailSupported(result.FileName ?? string.Empty))
                {
                    return Fail(ErrorType.FileDownloadFailed, ErrorCode.DownloadNotSupported, null);
                }
                result.FileContent.CopyTo(original);
            }
            finally
            {
                result.NotifyOfCompletion();
            }

            try
            {
                using (Image image = Image.FromStream(original))
                {
                    double scale = Math.Min(1.0, (double)ThumbnailMaximumSize / Math.Max(image.Width, image.Height));
                    using (var thumbnail = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale))))
                    {
                        var png = new MemoryStream();
                        thumbnail.Save(png, ImageFormat.Png);
                        png.Position = 0;
                        return new FileTransferReply(HttpStatusCode.OK, "image/png", png, png.Length, null, null);
                    }
                }
            }
            catch (ArgumentException e)
            {
                return Fail(ErrorType.FileDownloadFailed, ErrorCode.DownloadNotSupported, e);
            }
        }

        /// <summary>
        /// Starts a user photo's download and answers the photo.
        /// </summary>
        private async Task<FileTransferReply> DownloadUserPhotoAsync(string token, string fileDownloadSessionId)
        {
            string photoId;
            try
            {
                photoId = this.userPhotoDownloadTokenHandler.GetUserPhotoId(token);
            }
            catch (ArgumentException e)
            {
                return Fail(ErrorType.FileDownloadFailed, ErrorCode.InvalidDownloadUrl, e);
            }

            IUserServicesSession session = GetSessionByFileDownloadSessionId(fileDownloadSessionId);
            if (session == null)
            {
                return Fail(ErrorType.FileDownloadFailed, ErrorCode.InvalidSessionId, null);
            }

            IUserPhotoDownloadInitializationResult result;
            try
            {
                result = await session.FileTransferManager.InitializeUserPhotoDownloadAsync(photoId);
            }
            catch (ArgumentException e)
            {
                return Fail(ErrorType.FileDownloadFailed, ErrorCode.InvalidDownloadUrl, e);
            }
            catch (UserPhotoDownloadException e)
            {
                return Fail(ErrorType.FileDownloadFailed, GetErrorCode(e.FailureReason), e);
            }

            string mediaType = result.Metadata.OfType<MediaTypeMetadata>().FirstOrDefault()?.MediaType ?? BinaryContentType;
            return new FileTransferReply(HttpStatusCode.OK, mediaType, result.UserPhotoStream, null, null, result.NotifyOfCompletion);
        }

        /// <summary>
        /// Uploads a file to a chat of a session and answers the upload's result.
        /// </summary>
        private async Task<FileTransferReply> UploadFileAsync(string sessionId, string chatId, string fileName, Stream content)
        {
            if (String.IsNullOrEmpty(sessionId) || String.IsNullOrEmpty(chatId) || String.IsNullOrEmpty(fileName))
            {
                return Fail(ErrorType.FileUploadFailed, ErrorCode.InvalidUploadQueryString, null);
            }

            IUserServicesSession session = this.sessionsManager.GetSession(sessionId);
            if (session == null)
            {
                return Fail(ErrorType.FileUploadFailed, ErrorCode.InvalidSessionId, null);
            }

            FileUploadResult result;
            try
            {
                result = await session.FileTransferManager.UploadFileAsync(fileName, chatId, content);
            }
            catch (FileUploadException e)
            {
                var throttleReason = (e.InnerException as OperationThrottledException)?.FailureReason;
                return Fail(ErrorType.FileUploadFailed, e.FailureReason == FileUploadFailureReason.Throttled
                    ? (throttleReason == ThrottleReason.ContentTooLong ? ErrorCode.FileTooLargeAsConfigured : ErrorCode.TooManyUploadRequests)
                    : e.FailureReason == FileUploadFailureReason.InvalidFileNameOrChatId ? ErrorCode.RecipientNotFound : ErrorCode.UploadServerError, e);
            }

            Logger.Verbose("Uploaded '{0}' for session '{1}'.", result, session);
            return Json(HttpStatusCode.OK, this.codec.Encode(result));
        }

        /// <summary>
        /// Sets the photo of a session's user and answers, without content, that it is set.
        /// </summary>
        private async Task<FileTransferReply> SetUserPhotoAsync(string sessionId, Stream content)
        {
            if (String.IsNullOrEmpty(sessionId))
            {
                return Fail(ErrorType.FileUploadFailed, ErrorCode.InvalidUploadQueryString, null);
            }

            IUserServicesSession session = this.sessionsManager.GetSession(sessionId);
            if (session == null)
            {
                return Fail(ErrorType.FileUploadFailed, ErrorCode.InvalidSessionId, null);
            }

            try
            {
                await session.FileTransferManager.SetUserPhotoAsync(content, CancellationToken.None);
            }
            catch (UserPhotoUploadException e)
            {
                return Fail(ErrorType.FileUploadFailed, GetErrorCode(e.FailureReason), e);
            }
            catch (NotSupportedException e)
            {
                return Fail(ErrorType.FileUploadFailed, ErrorCode.UploadNotEnabled, e);
            }
            catch (Exception e) when (e is InvalidOperationException || e is OperationCanceledException)
            {
                return Fail(ErrorType.FileUploadFailed, ErrorCode.UploadServerError, e);
            }

            Logger.Verbose("Set the user photo of session '{0}'.", session);
            return new FileTransferReply(HttpStatusCode.OK, BinaryContentType, Stream.Null, 0, null, null);
        }

        /// <summary>
        /// Gets the session of a download link; none when the link names none.
        /// </summary>
        private IUserServicesSession GetSessionByFileDownloadSessionId(string fileDownloadSessionId)
        {
            return String.IsNullOrEmpty(fileDownloadSessionId) ? null : this.sessionsManager.GetSessionByFileDownloadSessionId(fileDownloadSessionId);
        }

        /// <summary>
        /// Answers a failure with its error response and the HTTP status that goes with it.
        /// </summary>
        private FileTransferReply Fail(ErrorType errorType, ErrorCode errorCode, Exception exception)
        {
            Logger.Verbose("Answering a file transfer request with '{0}' ('{1}').", exception, errorType, errorCode);
            HttpStatusCode status;
            switch (errorCode)
            {
                case ErrorCode.InvalidSessionId:
                case ErrorCode.FileNotExist:
                    status = HttpStatusCode.NotFound;
                    break;
                case ErrorCode.DownloadNotPermitted:
                    status = HttpStatusCode.Forbidden;
                    break;
                case ErrorCode.FileTooLargeAsConfigured:
                case ErrorCode.FileTooLargeUnderlying:
                    status = HttpStatusCode.RequestEntityTooLarge;
                    break;
                case ErrorCode.TooManyDownloadRequests:
                case ErrorCode.TooManyUploadRequests:
                    status = HttpStatusCode.ServiceUnavailable;
                    break;
                case ErrorCode.DownloadServerError:
                case ErrorCode.UploadServerError:
                    status = HttpStatusCode.InternalServerError;
                    break;
                default:
                    status = HttpStatusCode.BadRequest;
                    break;
            }

            var response = new ErrorResponse { Error = errorType.ToString(), Description = errorCode.ToString(), Messages = exception == null ? null : new[] { exception.Message } };
            return Json(status, this.codec.EncodeResponse(response));
        }

        /// <summary>
        /// Answers JSON text.
        /// </summary>
        private static FileTransferReply Json(HttpStatusCode status, string json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            return new FileTransferReply(status, JsonContentType, new MemoryStream(bytes), bytes.Length, null, null);
        }

        /// <summary>
        /// Gets the error code of a failed file download.
        /// </summary>
        private static ErrorCode GetErrorCode(FileDownloadInitializationFailureReason failureReason)
        {
            switch (failureReason)
            {
                case FileDownloadInitializationFailureReason.InvalidToken:
                case FileDownloadInitializationFailureReason.InvalidTokenParameters:
                    return ErrorCode.InvalidDownloadUrl;
                case FileDownloadInitializationFailureReason.FileNotFound:
                    return ErrorCode.FileNotExist;
                case FileDownloadInitializationFailureReason.Throttled:
                    return ErrorCode.TooManyDownloadRequests;
                default:
                    return ErrorCode.DownloadServerError;
            }
        }

        /// <summary>
        /// Gets the error code of a failed user photo download.
        /// </summary>
        private static ErrorCode GetErrorCode(UserPhotoDownloadFailureReason failureReason)
        {
            switch (failureReason)
            {
                case UserPhotoDownloadFailureReason.InvalidPhotoUrl:
                    return ErrorCode.InvalidDownloadUrl;
                case UserPhotoDownloadFailureReason.FileNotFound:
                    return ErrorCode.FileNotExist;
                case UserPhotoDownloadFailureReason.AccessDenied:
                    return ErrorCode.DownloadNotPermitted;
                default:
                    return ErrorCode.DownloadServerError;
            }
        }

        /// <summary>
        /// Gets the error code of a user photo that could not be set.
        /// </summary>
        private static ErrorCode GetErrorCode(UserPhotoUploadFailureReason failureReason)
        {
            switch (failureReason)
            {
                case UserPhotoUploadFailureReason.InvalidFileFormat:
                case UserPhotoUploadFailureReason.NotAnImage:
                case UserPhotoUploadFailureReason.TooSmall:
                    return ErrorCode.UploadNotSupported;
                case UserPhotoUploadFailureReason.TooLarge:
                    return ErrorCode.FileTooLargeUnderlying;
                case UserPhotoUploadFailureReason.Unauthorized:
                    return ErrorCode.UploadNotAuthenticated;
                case UserPhotoUploadFailureReason.NoMailbox:
                    return ErrorCode.UploadNotPermitted;
                case UserPhotoUploadFailureReason.Throttled:
                    return ErrorCode.TooManyUploadRequests;
                default:
                    return ErrorCode.UploadServerError;
            }
        }

        /// <summary>
        /// Copies the given number of bytes, or as many as the source holds.
        /// </summary>
        private static async Task CopyAsync(Stream source, Stream destination, long count)
        {
            var buffer = new byte[81920];
            int read;
            while (count > 0 && (read = await source.ReadAsync(buffer, 0, (int)Math.Min(buffer.Length, count))) > 0)
            {
                await destination.WriteAsync(buffer, 0, read);
                count -= read;
            }
        }

        /// <summary>
        /// The content of a reply as WCF sends it: tells the reply's transfer once the content has been read to its end
        /// or closed.
        /// </summary>
        private sealed class CompletionNotifyingStream : ForwardingStream
        {
            private readonly FileTransferReply reply;

            public CompletionNotifyingStream(FileTransferReply reply)
                : base(reply.Content)
            {
                this.reply = reply;
            }

            protected override void OnRead(int count)
            {
                if (count == 0)
                {
                    this.reply.NotifyOfCompletion();
                }
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                this.reply.NotifyOfCompletion();
            }
        }
    }
}
