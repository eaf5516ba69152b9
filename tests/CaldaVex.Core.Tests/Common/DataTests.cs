using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class DataTests
    {
        [Fact]
        public async Task CurrentFormatIsReadWithoutUpgrade()
        {
            var reader = UpgradableReaderFactory.GetUpgradableReader("v1 -> v2", new Reader<int>("v1", 1), new Reader<string>("v2", "current"), new Upgrader());

            ReadResult<string> result = await reader.ReadAsync("v2");

            Assert.Equal("current", result.Data);
            Assert.Empty(result.ExecutedOperations.OfType<UpgradeOperationDescription>());
        }

        [Fact]
        public async Task OldestFormatIsUpgradedThroughEveryStepOfAChain()
        {
            var v1ToV2 = UpgradableReaderFactory.GetUpgradableReader("v1 -> v2", new Reader<int>("v1", 41), new Reader<int>("v2", 0), new Upgrader<int>(i => i + 1));
            var v2ToV3 = UpgradableReaderFactory.GetUpgradableReader("v2 -> v3", v1ToV2, new Reader<string>("v3", "unused"), new Upgrader());

            ReadableStatus status = await v2ToV3.IsReadableAsync("v1");
            ReadResult<string> result = await v2ToV3.ReadAsync("v1");

            Assert.True(status.IsReadable);
            Assert.Equal("42", result.Data);
            Assert.Equal(new[] { "read v1", "v1 -> v2", "v2 -> v3" }, result.ExecutedOperations.Select(o => o.ToString()));
            Assert.Equal(2, result.RejectedOperations.Count);
        }

        [Fact]
        public async Task UnknownFormatIsNotReadable()
        {
            var reader = UpgradableReaderFactory.GetUpgradableReader("v1 -> v2", new Reader<int>("v1", 1), new Reader<string>("v2", "current"), new Upgrader());

            ReadableStatus status = await reader.IsReadableAsync("v0");

            Assert.False(status.IsReadable);
            Assert.Equal(2, status.RejectedOperations.Count);
            await Assert.ThrowsAsync<ArgumentException>(() => reader.ReadAsync("v0"));
        }

        /// <summary>
        /// Reads its value from an environment that names its version.
        /// </summary>
        private sealed class Reader<T> : IReader<string, T>
        {
            private readonly string version;
            private readonly T value;
            private readonly ReadOperationDescription description;

            public Reader(string version, T value)
            {
                this.version = version;
                this.value = value;
                description = new ReadOperationDescription("read " + version);
            }

            public Task<ReadableStatus> IsReadableAsync(string environment)
            {
                return Task.FromResult(environment == version ? new ReadableStatus(description) : new ReadableStatus(new ReadOperationRejection(description, "version is " + environment)));
            }

            public Task<ReadResult<T>> ReadAsync(string environment)
            {
                return Task.FromResult(new ReadResult<T>(value, description));
            }
        }

        private sealed class Upgrader<T> : IUpgrader<T, T>
        {
            private readonly Func<T, T> upgrade;

            public Upgrader(Func<T, T> upgrade)
            {
                this.upgrade = upgrade;
            }

            public Task<T> UpgradeAsync(T previous) => Task.FromResult(upgrade(previous));
        }

        private sealed class Upgrader : IUpgrader<int, string>
        {
            public Task<string> UpgradeAsync(int previous) => Task.FromResult(previous.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
