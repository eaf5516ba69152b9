using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Reads data in the current format, or, when the environment holds data only in the previous
    /// format, reads that and upgrades it. The previous reader may itself be an upgradable reader, so
    /// that readers chain from the oldest format to the newest.
    /// </summary>
    /// <typeparam name="TEnvironment">The type of the environment read from.</typeparam>
    /// <typeparam name="TPrevious">The type of the data in the previous format.</typeparam>
    /// <typeparam name="TCurrent">The type of the data in the current format.</typeparam>
    public sealed class UpgradableReader<TEnvironment, TPrevious, TCurrent> : IReader<TEnvironment, TCurrent>
    {
        private readonly string description;
        private readonly IReader<TEnvironment, TPrevious> previousReader;
        private readonly IReader<TEnvironment, TCurrent> currentReader;
        private readonly IUpgrader<TPrevious, TCurrent> upgrader;
        private readonly UpgradeOperationDescription upgradeOperationDescription;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradableReader{TEnvironment, TPrevious, TCurrent}"/> class.
        /// </summary>
        /// <param name="description">Describes the upgrade.</param>
        /// <param name="previousReader">Reads the data in the previous format.</param>
        /// <param name="currentReader">Reads the data in the current format.</param>
        /// <param name="upgrader">Upgrades the data from the previous format to the current one.</param>
        public UpgradableReader(string description, IReader<TEnvironment, TPrevious> previousReader, IReader<TEnvironment, TCurrent> currentReader, IUpgrader<TPrevious, TCurrent> upgrader)
        {
            AssertionHelper.NotNullOrEmpty(description, nameof(description));
            AssertionHelper.NotNull(previousReader, nameof(previousReader));
            AssertionHelper.NotNull(currentReader, nameof(currentReader));
            AssertionHelper.NotNull(upgrader, nameof(upgrader));

            this.description = description;
            this.previousReader = previousReader;
            this.currentReader = currentReader;
            this.upgrader = upgrader;
            upgradeOperationDescription = new UpgradeOperationDescription(description);
        }

        /// <summary>
        /// Readable when the current reader can read; otherwise when the previous reader can, in which
        /// case the upgrade is one of the required operations and the current reader's rejection is kept.
        /// </summary>
        public async Task<ReadableStatus> IsReadableAsync(TEnvironment environment)
        {
            ReadableStatus currentStatus = await currentReader.IsReadableAsync(environment).ConfigureAwait(false);
            if (currentStatus.IsReadable)
            {
                return currentStatus;
            }

            ReadableStatus previousStatus = await previousReader.IsReadableAsync(environment).ConfigureAwait(false);
            if (previousStatus.IsReadable)
            {
                return new ReadableStatus(previousStatus.RequiredOperations.Concat(new IReadOperationDescription[] { upgradeOperationDescription }), currentStatus.RejectedOperations.Concat(previousStatus.RejectedOperations));
            }

            return new ReadableStatus(Enumerable.Empty<IReadOperationDescription>(), currentStatus.RejectedOperations.Concat(previousStatus.RejectedOperations));
        }

        /// <summary>
        /// Reads with the current reader when it can read; otherwise reads with the previous reader and
        /// upgrades the result.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when neither reader can read the environment.</exception>
        public async Task<ReadResult<TCurrent>> ReadAsync(TEnvironment environment)
        {
            ReadableStatus currentStatus = await currentReader.IsReadableAsync(environment).ConfigureAwait(false);
            if (currentStatus.IsReadable)
            {
                Logger.Verbose("Reading environment '{0}' with current reader '{1}' of upgradable reader '{2}'.", environment, currentReader, description);
                return await currentReader.ReadAsync(environment).ConfigureAwait(false);
            }

            ReadableStatus previousStatus = await previousReader.IsReadableAsync(environment).ConfigureAwait(false);
            if (!previousStatus.IsReadable)
            {
                throw new ArgumentException("The environment cannot be read by this reader due to '" + string.Join(",", currentStatus.RejectedOperations.Concat(previousStatus.RejectedOperations)) + "'", nameof(environment));
            }

            Logger.Verbose("Reading environment '{0}' with previous reader '{1}' of upgradable reader '{2}' as the current reader rejected it with status '{3}'.", environment, previousReader, description, currentStatus);
            ReadResult<TPrevious> previousResult = await previousReader.ReadAsync(environment).ConfigureAwait(false);

            Logger.Verbose("Upgrading data '{0}' read by previous reader '{1}' with upgrader '{2}' of upgradable reader '{3}'.", previousResult.Data, previousReader, upgrader, description);
            TCurrent upgradedData = await upgrader.UpgradeAsync(previousResult.Data).ConfigureAwait(false);

            return new ReadResult<TCurrent>(
                upgradedData,
                previousResult.ExecutedOperations.Concat(new IReadOperationDescription[] { upgradeOperationDescription }),
                currentStatus.RejectedOperations.Concat(previousResult.RejectedOperations));
        }

        public override string ToString()
        {
            return "[Upgradable Reader: Description='" + description + "', Previous Reader='" + previousReader + "', Current Reader='" + currentReader + "', Upgrader='" + upgrader + "']";
        }
    }
}
