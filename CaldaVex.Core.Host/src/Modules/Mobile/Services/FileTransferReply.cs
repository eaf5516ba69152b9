using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Modules.Mobile.Services
{
    /// <summary>
    /// The answer of the file transfer service to one request: its status, content and, for a file, the file's name
    /// and length. The transfer the content comes from is told once the content has been sent.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="true"/>
    public sealed class FileTransferReply
    {
        /// <summary>
        /// Tells the transfer the content comes from that it has been sent, or <see langword="null"/>.
        /// </summary>
        private Action completion;


        /// <summary>
        /// Constructs a reply.
        /// </summary>
        /// <param name="statusCode">The HTTP status.</param>
        /// <param name="contentType">The media type of the content.</param>
        /// <param name="content">The content.</param>
        /// <param name="contentLength">The length of the content in bytes, when known.</param>
        /// <param name="fileName">The name of the file sent, or <see langword="null"/>.</param>
        /// <param name="completion">Tells the transfer the content comes from that it has been sent, or
        /// <see langword="null"/>.</param>
        public FileTransferReply(HttpStatusCode statusCode, string contentType, Stream content, long? contentLength, string fileName, Action completion)
        {
            // Assertions
            AssertionHelper.NotNullOrEmpty(contentType, "contentType");
            AssertionHelper.NotNull(content, "content");

            this.StatusCode = statusCode;
            this.ContentType = contentType;
            this.Content = content;
            this.ContentLength = contentLength;
            this.FileName = fileName;
            this.completion = completion;
        }

        /// <summary>
        /// The HTTP status.
        /// </summary>
        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// The media type of the content.
        /// </summary>
        public string ContentType { get; }

        /// <summary>
        /// The content.
        /// </summary>
        public Stream Content { get; }

        /// <summary>
        /// The length of the content in bytes, when known.
        /// </summary>
        public long? ContentLength { get; }

        /// <summary>
        /// The name of the file sent, or <see langword="null"/>.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// The Content-Disposition header that names the file sent, or <see langword="null"/>.
        /// </summary>
        public string ContentDisposition => this.FileName == null ? null
            : String.Format("attachment; filename=\"{0}\"; filename*=UTF-8''{1}", new string(this.FileName.Select(c => c < ' ' || c > '~' || c == '"' ? '_' : c).ToArray()), Uri.EscapeDataString(this.FileName));

        /// <summary>
        /// Tells the transfer the content comes from that it has been sent; only the first call does.
        /// </summary>
        public void NotifyOfCompletion()
        {
            Interlocked.Exchange(ref this.completion, null)?.Invoke();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return String.Format("[File Transfer Reply: Status='{0}' Content Type='{1}' Content Length='{2}' File Name='{3}']",
                this.StatusCode, this.ContentType, this.ContentLength, this.FileName);
        }
    }
}
