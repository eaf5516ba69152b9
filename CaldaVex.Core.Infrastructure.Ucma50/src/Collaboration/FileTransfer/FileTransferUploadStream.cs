/*
 * Sends upload data through an RtpMediaSender as framed packets: a start packet with the
 * BCD-encoded request id, then data blocks of up to 2048 bytes each led by three size bytes, then
 * an end packet that repeats the id. Three pooled buffers circulate between this stream and the
 * sender, and when none is free, writing waits for the sender to report a completed buffer.
 * WriteAsync sends the start packet on its first call. FlushAsync sends the end packet and then
 * waits until the sender has drained, so flushing belongs after the last write.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using Microsoft.Rtc.Internal.Media;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    using System;

    public class FileTransferUploadStream : Stream
    {
        /// <summary>
        /// Size of each pooled buffer; a buffer that opens a block spends three of its bytes on the
        /// block size.
        /// </summary>
        private const int BufferLength = 1280;
        /// <summary>
        /// Counts payload bytes only, not packet or block-size bytes.
        /// </summary>
        private long position;
        private readonly RtpMediaSender sender;
        private readonly byte[] partialBuffer;
        private int partialBufferOffset;
        private int partialBufferUsedLength;
        private int dataBytesRemaining;
        private bool isHeaderWritten;
        private readonly byte[] blockBytes;
        private readonly byte[] headerBytes;
        /// <summary>
        /// Payload bytes still owed to the current block; zero means the next buffer starts a new
        /// block.
        /// </summary>
        private int blockBytesRemaining;
        private bool endOfStream;
        /// <summary>
        /// Buffers not held by the sender; WaitForNextBufferAsync returns completed ones here.
        /// </summary>
        private readonly ConcurrentQueue<RtpMediaBuffer> availableBuffers;
        private readonly byte[] bcdEncodedRequestId;

        public FileTransferUploadStream(int requestId, RtpMediaSender sender)
        {
            this.sender = sender;
            this.availableBuffers = new ConcurrentQueue<RtpMediaBuffer>();
            this.availableBuffers.Enqueue(new RtpMediaBuffer(BufferLength));
            this.availableBuffers.Enqueue(new RtpMediaBuffer(BufferLength));
            this.availableBuffers.Enqueue(new RtpMediaBuffer(BufferLength));
            // Start and end packets give this id's length in one byte, followed by the id bytes.
            this.bcdEncodedRequestId = new BcdConverter().ToBinaryCodedDecimal(requestId);   
        }


        public override void Flush()
        {
            throw new NotImplementedException();
        }

        public override async Task FlushAsync(CancellationToken cancellationToken)
        {
            // The end packet is sent even when the pool is empty, by allocating a fresh buffer
            // instead of waiting.
            if(!availableBuffers.TryDequeue(out var buffer))
            {
                buffer = new RtpMediaBuffer(BufferLength);
            }
            byte[] bufferData = new byte[3 + bcdEncodedRequestId.Length];
            // Same layout as the start packet in WriteAsync, except that the first byte is 0x02
            // instead of 0x01.
            bufferData[0] = 0x02;
            bufferData[1] = 0x00;
            bufferData[2] = (byte)bcdEncodedRequestId.Length;
            Array.Copy(bcdEncodedRequestId, 0, bufferData, 3, bcdEncodedRequestId.Length);
            Marshal.Copy(bufferData, 0, buffer.Buffer, bufferData.Length);
            buffer.UsedLength = bufferData.Length;
            sender.EnqueueBuffer(buffer);
            // Returns only when the sender holds neither a buffer in progress nor queued ones;
            // cancellation ends the wait with an exception.
            while (sender.CurrentPendingBuffer != null || sender.NumberOfPendingBuffers > 0)
            {
                await WaitForNextBufferAsync(cancellationToken);
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException();
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException();
        }

        public override async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            var dataToWriteLength = count;
            if (!this.isHeaderWritten)
            {
                // Sent once, before any data; this needs a buffer to be in the pool at that
                // moment.
                this.availableBuffers.TryDequeue(out RtpMediaBuffer headerBuffer);
                byte[] bufferData = new byte[3 + bcdEncodedRequestId.Length];
                bufferData[0] = 0x01;
                bufferData[1] = 0x00;
                bufferData[2] = (byte)bcdEncodedRequestId.Length;
                Array.Copy(bcdEncodedRequestId, 0, bufferData, 3, bcdEncodedRequestId.Length);
                Marshal.Copy(bufferData, 0, headerBuffer.Buffer, bufferData.Length);
                headerBuffer.UsedLength = bufferData.Length;
                this.sender.EnqueueBuffer(headerBuffer);
                this.isHeaderWritten = true;
             }

            while (dataToWriteLength > 0)
            {
                if (!availableBuffers.TryDequeue(out RtpMediaBuffer mediaBuffer))
                {
                    // Waits for one completion or the 30-second timeout, then retries the dequeue.
                    await this.WaitForNextBufferAsync(cancellationToken);
                    continue;
                }

                var offsetToCopyTo = 0;
                var headerLength = 0;
                if (this.blockBytesRemaining == 0)
                {
                    // Capping the block at the data left in this call means a block never spans
                    // two calls, so blockBytesRemaining is zero again when the loop ends.
                    this.blockBytesRemaining = Math.Min(2048, dataToWriteLength);
                    var byteConverter = new ByteConverter(true);
                    var blockSizeBytes = byteConverter.GetBytesForInt(this.blockBytesRemaining);
                    // Copies three bytes, starting at index 1, of the converter's encoding of the
                    // block size to the start of the buffer; data follows at offset 3.
                    Marshal.Copy(blockSizeBytes,1, mediaBuffer.Buffer, 3);
                    offsetToCopyTo = 3;
                    headerLength = 3;
                }

                // Example with 3000 bytes and a 1280-byte allocation: the block is 2048, so the
                // first buffer holds 3 + 1277; the second buffer holds 771 and closes the block;
                // the third starts a 952-byte block and holds 3 + 952.
                var dataLength = Math.Min(dataToWriteLength, mediaBuffer.AllocatedLength - headerLength);
                dataLength = Math.Min(this.blockBytesRemaining, dataLength);
                Marshal.Copy(buffer, offset, mediaBuffer.Buffer + offsetToCopyTo, dataLength);
                mediaBuffer.UsedLength = dataLength + headerLength;

                dataToWriteLength -= dataLength;
                offset += dataLength;

                this.position += dataLength;
                this.blockBytesRemaining -= dataLength;
                // The sender owns the buffer until it is dequeued as completed.
                this.sender.EnqueueBuffer(mediaBuffer);
            }
        }

        /// <summary>
        /// Adds at most one buffer to the pool per call; a timeout with nothing completed adds
        /// none, so callers loop.
        /// </summary>
        private async Task WaitForNextBufferAsync(CancellationToken ct)
        {
            TaskCompletionSource<RtpMediaBuffer> tcs = 
                new TaskCompletionSource<RtpMediaBuffer>();
            var task = tcs.Task;

            // Wait handle is one-shot and fires on signal or after a 30-second timeout. Either way
            // it dequeues a completed buffer, if the sender has one.
            var registeredWaitHandle = ThreadPool.RegisterWaitForSingleObject(
                sender.BufferCompletedEvent,
                (o, s) => tcs.TrySetResult(sender.DequeueCompletedBuffer()), null,
                TimeSpan.FromSeconds(30), true);

            ct.Register(() => tcs.TrySetCanceled());

#pragma warning disable CS4014
            // Unregisters the one-shot wait however the task ends, including cancellation.
            task.ContinueWith((_) => registeredWaitHandle.Unregister(null));
#pragma warning restore CS4014

            var completedBuffer = await task;
            if (completedBuffer != null)
            {
                this.availableBuffers.Enqueue(completedBuffer);
            }
        }

        public override bool CanRead 
        {
            get
            {
                return false;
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
                return true;
            }
        }

        public override long Length {get;}
        public override long Position 
        { 
            get
            {
                return this.position;
            }

            set
            {
                throw new NotSupportedException();
            }
        }
    }
}
