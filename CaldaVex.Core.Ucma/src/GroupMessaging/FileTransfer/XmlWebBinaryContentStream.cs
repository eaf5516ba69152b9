/*
 * Exposes the base64-decoded content of one named XML element in a web response as a forward-only,
 * read-only stream that can only be read asynchronously. Each instance gets its own state machine
 * from a shared template. The first read moves it from Initial to Initializing, then to Reading if
 * the element is found or to Complete if the reader hits end of file, and every state may move to
 * Disposed. ReadAsync initializes lazily, decodes into the caller's buffer, advances Position and
 * returns 0 once the content is exhausted. Close moves to Disposed and disposes the response data.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using System.Xml;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
    /// <summary>
    /// A read-only stream that represents the binary content of a specific node in an
    /// XML reader. 
    /// </summary>
    /// <remarks>
    /// Each successful return from <see cref="ReadAsync"/> will result in the position
    /// being advanced by the number of bytes read. Attempts to read after the end of the
    /// node will return zero to indicate end-of-stream.
    /// <para/>
    /// Note that the node name to match against is compared ignoring case.
    /// </remarks>
    public sealed class XmlWebBinaryContentStream : Stream
    {
        /// <summary>
        /// Built once in the static constructor, and every instance creates its own machine from
        /// it.
        /// </summary>
        private static readonly StateMachineFactory<XmlWebBinaryContentStreamState> StateMachineFactory;

        private readonly IHttpResponseData<Stream> responseData;
        private readonly string binaryNodeName;
        private readonly StateMachine<XmlWebBinaryContentStreamState> stateMachine;
        /// <summary>
        /// Null until the first ReadAsync initializes it over the response data.
        /// </summary>
        private XmlReader xmlReader;

        /// <summary>
        /// Disposed has no outgoing transitions, and Initializing is reachable only from Initial,
        /// which lets InitializeAsync run its setup once.
        /// </summary>
        static XmlWebBinaryContentStream()
        {
            StateMachineFactory = new StateMachineFactory<XmlWebBinaryContentStreamState>(XmlWebBinaryContentStreamState.Initial);
            StateMachineFactory.When(XmlWebBinaryContentStreamState.Initial)
                .CanTransition(XmlWebBinaryContentStreamState.Initializing)
                .CanTransition(XmlWebBinaryContentStreamState.Disposed);
            StateMachineFactory.When(XmlWebBinaryContentStreamState.Initializing)
                .CanTransition(XmlWebBinaryContentStreamState.Reading)
                .CanTransition(XmlWebBinaryContentStreamState.Complete)
                .CanTransition(XmlWebBinaryContentStreamState.Disposed);
            StateMachineFactory.When(XmlWebBinaryContentStreamState.Reading)
                .CanTransition(XmlWebBinaryContentStreamState.Complete)
                .CanTransition(XmlWebBinaryContentStreamState.Disposed);
            StateMachineFactory.When(XmlWebBinaryContentStreamState.Complete)
                .CanTransition(XmlWebBinaryContentStreamState.Disposed);
        }
      
        /// <param name="responseData">The data from the web response.</param>
        /// <param name="binaryDataLength">The length of the contents of the node to read.</param>
        /// <param name="binaryNodeName">The node whose contents are to be read. Comparison is performed ignoring case.</param>
        public XmlWebBinaryContentStream(IHttpResponseData<Stream> responseData,
                                         long binaryDataLength,
                                         string binaryNodeName)
        {
            AssertionHelper.NotNull(responseData, /* language=text */ "responseData");
            AssertionHelper.NotNullOrEmpty(binaryNodeName, /* language=text */ "binaryNodeName");

            this.responseData = responseData;
            // The length is taken as given; nothing here compares it with the bytes actually
            // decoded.
            Length = binaryDataLength;
            this.binaryNodeName = binaryNodeName;
            stateMachine = StateMachineFactory.CreateStateMachine();
        }
        
        public override bool CanRead
        {
            get
            {
                return true;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return false;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        public override long Length { get; }

        /// <summary>
        /// Counts the decoded bytes returned by ReadAsync so far.
        /// </summary>
        public override long Position { get; set; }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(buffer, /* language=text */ "buffer");
            AssertionHelper.InRange(0, Int32.MaxValue, offset, /* language=text */ "offset");
            AssertionHelper.InRange(0, Int32.MaxValue, count, /* language=text */ "count");

            // For example, a 100-byte buffer with offset 90 and count 20 needs 110 bytes and is
            // rejected.
            if (count + offset > buffer.Length)
            {
                throw new ArgumentException(
                    /* language=text */ string.Format("Cannot read '{0}' bytes starting at index '{1}', as the values exceed the length of the buffer.",
                        count, offset));
            }

            // Checked before initializing, so a closed stream never builds a reader over response
            // data that has already been disposed.
            if (stateMachine.State == XmlWebBinaryContentStreamState.Disposed)
            {
                throw new ObjectDisposedException(/* language=text */ "Cannot read from the current stream as the stream has been disposed.");
            }

            // Only the first call does any work; later calls return because the transition to
            // Initializing fails.
            await InitializeAsync();

            // Complete is reached either when initialization never found the element or when an
            // earlier read returned 0, so any read past the end returns 0.
            if (stateMachine.State == XmlWebBinaryContentStreamState.Complete)
            {
                return 0;
            }

            try
            {
                // Decodes up to count bytes of the element's base64 text into the buffer, and
                // returns 0 once the content is used up.
                int length = await xmlReader.ReadElementContentAsBase64Async(buffer, offset, count);
                Position += length;

                if (length == 0)
                {
                    // After this transition, later reads stop at the Complete check above and
                    // never touch the reader again.
                    stateMachine.Transition(XmlWebBinaryContentStreamState.Complete);
                }

                return length;
            }
            catch (InvalidOperationException ex)
            {
                throw new FileTransferException(
                    /* language=text */
                    "Cannot read from the current stream as it is currently in use by a previous read operation. See the inner exception for details.",
                    ex, FileTransferFailureReason.Communication);
            }
            catch (XmlException ex)
            {
                throw new FileTransferException(
                    /* language=text */
                    "Cannot read from the current stream as the binary XML data was invalid. See the inner exception for details.",
                    ex, FileTransferFailureReason.Communication);
            }
        }

        /// <summary>
        /// Left empty because the stream is read-only, so there is nothing to flush.
        /// </summary>
        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException(
                /* language=text */ "Cannot seek on the current stream as setting the position is not supported.");
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException(
                /* language=text */
                "Cannot set the length on the current stream as setting the operation is not supported.");
        }

        /// <summary>
        /// Only ReadAsync is supported, so code that reads synchronously gets
        /// NotSupportedException.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException(
                /* language=text */
                "Cannot synchronously read from the current stream as the operation is not supported.");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException(
                /* language=text */
                "Cannot write to the current stream as the operation is not supported.");
        }

        /// <summary>
        /// Moving to Disposed first makes later ReadAsync calls throw ObjectDisposedException.
        /// </summary>
        public override void Close()
        {
            stateMachine.Transition(XmlWebBinaryContentStreamState.Disposed);
            responseData.Dispose();
            base.Close();
        }
        
        /// <summary>
        /// Attempts to advance to the node with the configured name, or EOF.
        /// </summary>
        private async Task InitializeAsync()
        {
            if (!stateMachine.Transition(XmlWebBinaryContentStreamState.Initializing))
            {
                return;
            }

            try
            {
                // Async must be set for the reader's *Async methods to work, and
                // DtdProcessing.Prohibit makes a document with a DTD raise XmlException.
                var settings = new XmlReaderSettings
                    {
                        Async = true,
                        DtdProcessing = DtdProcessing.Prohibit
                    };

                xmlReader = XmlReader.Create(responseData.Data, settings);

                // Skips the declaration, whitespace and comments to reach the first content node.
                await xmlReader.MoveToContentAsync();
                       
                // Names are compared ordinally ignoring case, so "data" matches an element named
                // "Data".
                while (!string.Equals(xmlReader.Name, binaryNodeName, StringComparison.OrdinalIgnoreCase)
                       && !xmlReader.EOF)
                {
                    await xmlReader.ReadAsync();
                }

                // If the element never appeared, the stream is empty and every read returns 0.
                stateMachine.Transition(xmlReader.EOF ? XmlWebBinaryContentStreamState.Complete : XmlWebBinaryContentStreamState.Reading);
            }
            catch (ArgumentNullException ex)
            {
                // XmlReader.Create throws this when the response data stream is null.
                throw new FileTransferException(
                    /* language=text */
                    "Cannot initialize current stream as the stream input data is not valid. See the inner exception for details.",
                    ex, FileTransferFailureReason.Communication);
            }
            catch (InvalidOperationException ex)
            {
                throw new FileTransferException(
                    /* language=text */
                    "Cannot initialize current stream as the stream is currently in use by a previous read operation. See the inner exception for details.",
                    ex, FileTransferFailureReason.Communication);
            }
            catch (XmlException ex)
            {
                throw new FileTransferException(
                    /* language=text */
                    "Cannot initialize current stream as the binary XML data was invalid. See the inner exception for details.",
                    ex, FileTransferFailureReason.Communication);
            }
        }
    }
}
