/*
 * Read-only, forward-only stream that turns data arriving on an RTP receiver into downloaded file
 * bytes. RTP buffers given to the receiver are copied into a managed buffer as they complete, then
 * handed back for reuse, and a thread-pool wait adds buffers when little data is pending.
 * ReadAsync parses with a state machine: a three-byte header whose last byte gives the request ID
 * length, the request ID, then parts made of a one-byte type and a two-byte size followed by that
 * many data bytes, until a type-2 part ends the stream. Only ReadAsync reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Data;
using Microsoft.Rtc.Internal.Media;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    public class FileTransferDownloadStream : Stream
    {
        /// <summary>
        /// This is the shared size of each RTP buffer handed to the receiver and of the managed
        /// copy it is copied into.
        /// </summary>
        private const int BufferLength = 81920;
        private const int DesiredPendingBytes = 160000;
        /// <summary>
        /// OnBufferNeeded adds a buffer only while the receiver has fewer pending bytes than this.
        /// </summary>
        private const int MinimumBytesInPendingQueue = 15360;
        /// <summary>
        /// The stream header and each part header are both this long.
        /// </summary>
        private const int PartHeaderLength = 3;
        private const int EndPartHeaderType = 2;

        /// <summary>
        /// Transition rules are shared by all instances, and each stream starts in Header.
        /// </summary>
        private static readonly StateMachineFactory<FileTransferDownloadStreamState> StateMachineFactory =
            new StateMachineFactory<FileTransferDownloadStreamState>(FileTransferDownloadStreamState.Header);

        private readonly StateMachine<FileTransferDownloadStreamState> stateMachine;

        private readonly RtpMediaReceiver receiver;
        private readonly ByteConverter bigEndianByteConverter;
        /// <summary>
        /// This holds a copy of the latest completed RTP buffer; bytes from managedRtpBufferOffset
        /// up to managedRtpBufferUsedLength are still unread.
        /// </summary>
        private readonly byte[] managedRtpBuffer;
        /// <summary>
        /// This collects header, request ID and part header bytes, which may arrive split across
        /// RTP buffers; its 32-byte length caps the request ID size.
        /// </summary>
        private readonly byte[] workingBuffer;
        private readonly byte[] blockSizeBuffer;
        private long position;

        private int managedRtpBufferOffset;
        private int managedRtpBufferUsedLength;
        /// <summary>
        /// Counts the bytes still needed to finish the current header, request ID, part header or
        /// data block; it starts at 3 for the stream header.
        /// </summary>
        private int partBytesRemaining;
        private int workingBufferUsedLength;

        static FileTransferDownloadStream()
        {
            StateMachineFactory.When(FileTransferDownloadStreamState.Header)
                .CanTransition(FileTransferDownloadStreamState.RequestId);

            StateMachineFactory.When(FileTransferDownloadStreamState.RequestId)
                .CanTransition(FileTransferDownloadStreamState.PartHeader);

            StateMachineFactory.When(FileTransferDownloadStreamState.PartHeader)
                .CanTransition(FileTransferDownloadStreamState.Block)
                .CanTransition(FileTransferDownloadStreamState.End);

            StateMachineFactory.When(FileTransferDownloadStreamState.Block)
                .CanTransition(FileTransferDownloadStreamState.PartHeader);
        }

        public FileTransferDownloadStream(RtpMediaReceiver receiver)
        {
            this.receiver = receiver;
            stateMachine = StateMachineFactory.CreateStateMachine();
            managedRtpBuffer = new byte[BufferLength];
            workingBuffer = new byte[32];
            blockSizeBuffer = new byte[2];
            workingBufferUsedLength = 0;
            partBytesRemaining = PartHeaderLength;
            bigEndianByteConverter = new ByteConverter(true);

            // One buffer is queued up front so data can start arriving before the first read.
            var numberOfBuffers = 1;
            foreach (var buffer in Enumerable.Range(0, numberOfBuffers).Select(_ => new RtpMediaBuffer(BufferLength)))
            {
                this.receiver.EnqueueBuffer(buffer);
            }

            RegisterBufferNeededHandler();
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

        public override long Position
        {
            get
            {
                return position;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        public override void Flush()
        {
            throw new NotImplementedException();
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

        /// <summary>
        /// Loops until the caller's count is filled, the end part has been parsed or the receiver
        /// goes inactive, and returns how many file bytes were copied. Header steps consume input
        /// without copying anything. When no buffer arrives within the wait, the loop re-checks its
        /// conditions and waits again.
        /// </summary>
        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            var totalBytesCopied = 0;

            while (stateMachine.State != FileTransferDownloadStreamState.End &&
                   count > 0 &&
                   receiver.IsActive)
            {
                if (await EnsureManagedRtpBufferAsync(cancellationToken))
                {
                    switch (stateMachine.State)
                    {
                        case FileTransferDownloadStreamState.Header:
                            ProcessHeader();
                            break;

                        case FileTransferDownloadStreamState.RequestId:
                            ProcessRequestId();
                            break;

                        case FileTransferDownloadStreamState.PartHeader:
                            ProcessPartHeader();
                            break;

                        case FileTransferDownloadStreamState.Block:
                            var bytesCopied = CopyDataBlockToBuffer(buffer, offset, count);
                            count -= bytesCopied;
                            totalBytesCopied += bytesCopied;
                            offset += bytesCopied;
                            position += bytesCopied;
                            break;

                        case FileTransferDownloadStreamState.End:
                        default:
                            // continue re-checks the loop condition, which stops at End.
                            continue;
                    }
                }
            }

            return totalBytesCopied;
        }

        /// <summary>
        /// Returns true when unread bytes are available, and refills from the receiver only after
        /// the current managed copy is used up. Cancellation first moves the state to End, so later
        /// ReadAsync calls return 0 at once.
        /// </summary>
        private async Task<bool> EnsureManagedRtpBufferAsync(CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                stateMachine.Transition(FileTransferDownloadStreamState.End);
                throw new IOException("File download was cancelled by the user, aborting download.");
            }

            if (managedRtpBufferUsedLength - managedRtpBufferOffset > 0)
            {
                return true;
            }

            var completedBuffer = await WaitForNextBufferAsync(cancellationToken);
            if (completedBuffer == null)
            {
                return false;
            }

            // Data is copied out before the buffer is enqueued again below, since the receiver may
            // then refill it.
            Marshal.Copy(completedBuffer.Buffer, managedRtpBuffer, 0, completedBuffer.UsedLength);
            managedRtpBufferUsedLength = completedBuffer.UsedLength;
            managedRtpBufferOffset = 0;

            receiver.EnqueueBuffer(completedBuffer);

            return true;
        }

        /// <summary>
        /// Appends as many still-needed bytes as the managed copy holds. With 3 part-header bytes
        /// needed and 2 unread, it copies 2, leaves 1 needed and returns false, and the call after
        /// a refill finishes the part.
        /// </summary>
        private bool TryReadPartIntoWorkingBuffer()
        {
            var partBytesToCopy = Math.Min(managedRtpBufferUsedLength - managedRtpBufferOffset, partBytesRemaining);

            Array.Copy(managedRtpBuffer, managedRtpBufferOffset, workingBuffer, workingBufferUsedLength, partBytesToCopy);
            workingBufferUsedLength += partBytesToCopy;
            managedRtpBufferOffset += partBytesToCopy;
            partBytesRemaining -= partBytesToCopy;

            return partBytesRemaining == 0;
        }

        private void ProcessHeader()
        {
            if (!TryReadPartIntoWorkingBuffer())
            {
                return;
            }

            const int requestIdLengthByteIndex = 2;
            // The byte at index 2 of the header gives the request ID length; the first two header
            // bytes are not read.
            var requestIdByteCount = workingBuffer[requestIdLengthByteIndex];

            // A length above the 32-byte working buffer would not fit, so the download moves to
            // End and throws.
            if (requestIdByteCount > workingBuffer.Length)
            {
                stateMachine.Transition(FileTransferDownloadStreamState.End);
                throw new IOException(String.Format("Received a suspicious request ID of length '{0}', aborting download.", requestIdByteCount));
            }

            // The reset passed with the transition makes the request ID collect from the start of
            // workingBuffer.
            stateMachine.Transition(FileTransferDownloadStreamState.RequestId, () =>
            {
                partBytesRemaining = requestIdByteCount;
                workingBufferUsedLength = 0;
            });
        }

        private void ProcessRequestId()
        {
            if (!TryReadPartIntoWorkingBuffer())
            {
                return;
            }

            TransitionToNextPart();
        }

        private void ProcessPartHeader()
        {
            if (!TryReadPartIntoWorkingBuffer())
            {
                return;
            }

            // Only the type byte is tested for the end marker, and every other type is read as a
            // data part.
            if (workingBuffer[0] == EndPartHeaderType) // -- Part Type 2: end of message
            {
                stateMachine.Transition(FileTransferDownloadStreamState.End);
                return;
            }

            const int partTypeLength = 1;
            const int byteCountLength = 2;
            Array.Copy(workingBuffer, partTypeLength, blockSizeBuffer, 0, byteCountLength);

            // Bytes 1 and 2 of the part header form the size as a short, and a negative result
            // aborts the download.
            var blockSize = bigEndianByteConverter.GetShortForBytes(blockSizeBuffer);
            if (blockSize < 0)
            {
                throw new IOException((String.Format("Received a suspicious block-size of length '{0}', aborting download.", blockSize)));
            }

            stateMachine.Transition(FileTransferDownloadStreamState.Block, () =>
            {
                partBytesRemaining = blockSize;
                workingBufferUsedLength = 0;
            });
        }

        private void TransitionToNextPart()
        {
            stateMachine.Transition(FileTransferDownloadStreamState.PartHeader, () =>
            {
                partBytesRemaining = PartHeaderLength;
                workingBufferUsedLength = 0;
            });
        }

        /// <summary>
        /// Copies the smallest of the caller's remaining space, the unread bytes and the bytes left
        /// in the block. For example, count 100, 500 unread and 60 left copies 60. The next call
        /// then finds the block empty, moves to the next part header and returns 0, and a zero-size
        /// block is skipped the same way.
        /// </summary>
        private int CopyDataBlockToBuffer(byte[] buffer, int offset, int count)
        {
            var bufferBytesRemaining = managedRtpBufferUsedLength - managedRtpBufferOffset;
            var bytesToCopy = Math.Min(count, bufferBytesRemaining);
            bytesToCopy = Math.Min(bytesToCopy, partBytesRemaining);

            if (partBytesRemaining == 0)
            {
                TransitionToNextPart();
                return 0;
            }

            if (bytesToCopy == 0)
            {
                return 0;
            }

            Array.Copy(managedRtpBuffer, managedRtpBufferOffset, buffer, offset, bytesToCopy);
            managedRtpBufferOffset += bytesToCopy;
            partBytesRemaining -= bytesToCopy;
            return bytesToCopy;
        }

        /// <summary>
        /// Waits up to 30 seconds on the receiver's completed-buffer event. The callback also runs
        /// on timeout, and whatever DequeueCompletedBuffer returns then, including null, becomes
        /// the result. A cancelled token cancels the task, so the await throws.
        /// </summary>
        private Task<RtpMediaBuffer> WaitForNextBufferAsync(CancellationToken ct)
        {
            var tcs = new TaskCompletionSource<RtpMediaBuffer>();
            var result = tcs.Task;

            var completionWaitHandle = ThreadPool.RegisterWaitForSingleObject(
                receiver.BufferCompletedEvent,
                (o, s) => tcs.TrySetResult(receiver.DequeueCompletedBuffer()),
                null,
                TimeSpan.FromSeconds(30),
                true);

            ct.Register(() => tcs.TrySetCanceled());

            // The wait registration is released once the task finishes, whatever way it finishes.
            result.ContinueWith(_ => completionWaitHandle.Unregister(null));
            return result;
        }

        /// <summary>
        /// Waits once, with no timeout, for the receiver's threshold event; OnBufferNeeded
        /// registers again to keep the cycle going.
        /// </summary>
        private void RegisterBufferNeededHandler()
        {
            ThreadPool.RegisterWaitForSingleObject(
                receiver.BufferThresholdEvent,
                OnBufferNeeded,
                null,
                Timeout.Infinite,
                true);
        }

        private void OnBufferNeeded(Object state, bool timedOut)
        {
            // Only enqueue new buffers when we currently have very little
            // data pending.
            if (receiver.NumberOfPendingBytes < MinimumBytesInPendingQueue)
            {
                var numberOfBuffers = 1;
                foreach (var buffer in Enumerable.Range(0, numberOfBuffers).Select(_ => new RtpMediaBuffer(BufferLength)))
                {
                    receiver.EnqueueBuffer(buffer);
                }
            }

            // Once the receiver is inactive, no new wait is registered and the refill cycle ends.
            if (!receiver.IsActive)
            {
                return;
            }

            RegisterBufferNeededHandler();
        }
    }
}
