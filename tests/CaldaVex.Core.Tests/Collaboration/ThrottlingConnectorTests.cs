using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Throttling;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Throttling;
using Xunit;

namespace CaldaVex.Core.Tests.Collaboration
{
    public sealed class ThrottlingConnectorTests
    {
        private readonly TaskCompletionSource<FileTransferResponse> pendingUpload = new TaskCompletionSource<FileTransferResponse>();
        private int uploads;

        private ConcurrentFileTransferThrottlingConnector CreateConnector()
        {
            var inner = new ConnectorDouble().On("UploadFileAsync", args =>
            {
                uploads++;
                return pendingUpload.Task;
            });
            return new ConcurrentFileTransferThrottlingConnector(inner.Connector, new DefaultAsyncOperationBuffer(),
                new ConcurrentFileTransferThrottlingConnectorAsyncOperationFactory())
            {
                FileUploadThrottlePolicy = new MaxConcurrentOperationsThrottlePolicy(new ConcurrentOperationsCounterFactory().CreateCounter())
                {
                    Enabled = true,
                    MaxConcurrentOperations = 1
                }
            };
        }

        [Fact]
        public async Task UploadBeyondTheConcurrentLimitIsRefusedUntilTheRunningOneEnds()
        {
            using (var connector = CreateConnector())
            {
                Task<FileTransferResponse> first = connector.UploadFileAsync("a.txt", "chat", new MemoryStream());

                var exception = await Assert.ThrowsAsync<OperationThrottledException>(
                    () => connector.UploadFileAsync("b.txt", "chat", new MemoryStream()));
                Assert.Equal(ThrottleReason.ConcurrentOperationLimitExceeded, exception.FailureReason);
                Assert.Equal(1, uploads);

                pendingUpload.SetResult(new FileTransferResponse(new FileIdDouble(), "chat", Enumerable.Empty<IFileMetadata>(), null));
                await first;

                await connector.UploadFileAsync("c.txt", "chat", new MemoryStream());
                Assert.Equal(2, uploads);
            }
        }

        [Fact]
        public async Task DownloadCompletedWhileItsWaitIsQueuedReleasesItsSlot()
        {
            var counter = new ConcurrentOperationsCounterFactory().CreateCounter();
            var inner = new ConnectorDouble().On("DownloadFileAsync",
                args => Task.FromResult(new FileTransferResponse(new FileIdDouble(), "chat", Enumerable.Empty<IFileMetadata>(), null)));
            // The buffer waits for one download at a time, so the wait for the second one is queued.
            using (var connector = new ConcurrentFileTransferThrottlingConnector(inner.Connector, new MaxLimitAsyncOperationBuffer(1),
                new ConcurrentFileTransferThrottlingConnectorAsyncOperationFactory())
            {
                FileDownloadThrottlePolicy = new MaxConcurrentOperationsThrottlePolicy(counter) { Enabled = true, MaxConcurrentOperations = 2 }
            })
            {
                FileTransferResponse first = await connector.DownloadFileAsync(new FileIdDouble(), "chat");
                FileTransferResponse second = await connector.DownloadFileAsync(new FileIdDouble(), "chat");

                second.CompletionHandle.SetAsCompleted();
                first.CompletionHandle.SetAsCompleted();

                for (int i = 0; i < 100 && counter.RawValue != 0; i++)
                {
                    await Task.Delay(50);
                }
                Assert.Equal(0, counter.RawValue);
            }
        }

        [Fact]
        public async Task WithoutAPolicyUploadsAreNotLimited()
        {
            using (var connector = CreateConnector())
            {
                connector.FileUploadThrottlePolicy = null;

                Task<FileTransferResponse> first = connector.UploadFileAsync("a.txt", "chat", new MemoryStream());
                Task<FileTransferResponse> second = connector.UploadFileAsync("b.txt", "chat", new MemoryStream());

                Assert.Equal(2, uploads);
                pendingUpload.SetResult(null);
                await Task.WhenAll(first, second);
            }
        }

        [Fact]
        public async Task MessageLongerThanTheLimitIsRefusedBeforeItIsSent()
        {
            int sent = 0;
            var inner = new ConnectorDouble()
                .On("GetChatType", args => ChatType.Private)
                .On("GetMessageLength", args => ((IMessageContent)args[1]).Body.OfType<PlainTextMessagePart>().Sum(p => p.Text.Length))
                .On("SendMessageAsync", args =>
                {
                    sent++;
                    return Task.FromResult<IMessage>(null);
                });

            using (var connector = new ContentLengthThrottlingConnector(inner.Connector) { MaximumMessageLength = 5 })
            {
                await connector.SendMessageAsync("sip:bob@example.org", new MessageContent(new[] { new PlainTextMessagePart("12345") }, false));

                var exception = await Assert.ThrowsAsync<OperationThrottledException>(
                    () => connector.SendMessageAsync("sip:bob@example.org", new MessageContent(new[] { new PlainTextMessagePart("123456") }, false)));
                Assert.Equal(ThrottleReason.ContentTooLong, exception.FailureReason);
                Assert.Equal(1, sent);
            }
        }

        [Fact]
        public void MaximumLengthsAreCappedByTheConfiguredLimit()
        {
            var inner = new ConnectorDouble().On("GetMaxMessageLength", args => new MaxMessageLengthDescriptor(4000, 5000));

            using (var connector = new ContentLengthThrottlingConnector(inner.Connector) { MaximumMessageLength = 500 })
            {
                MaxMessageLengthDescriptor limited = connector.GetMaxMessageLength(ChatType.Group);
                Assert.Equal(new[] { 500, 500 }, new[] { limited.MaxFormattedLength, limited.MaxUnformattedLength });

                connector.MaximumMessageLength = null;
                MaxMessageLengthDescriptor unlimited = connector.GetMaxMessageLength(ChatType.Group);
                Assert.Equal(new[] { 4000, 5000 }, new[] { unlimited.MaxFormattedLength, unlimited.MaxUnformattedLength });
            }
        }

        private sealed class FileIdDouble : IFileId
        {
            public bool Equals(IFileId other) => ReferenceEquals(this, other);
        }
    }
}
