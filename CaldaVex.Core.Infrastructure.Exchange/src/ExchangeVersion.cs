using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Represents an version of an Exchange server.
    /// </summary>
    public sealed class ExchangeVersion
    {
        /// <summary>
        /// Initializes an instance of the ExchangeVersion class.
        /// </summary>
        /// <param name="majorVersion">The major part of the version.</param>
        /// <param name="minorVersion">The minor part of the version.</param>
        public ExchangeVersion(int majorVersion, int minorVersion)
        {
            // No range check is made, so negative or zero parts are kept as given.
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }

        /// <summary>
        /// The major part of the version.
        /// </summary>
        public int MajorVersion { get; }

        /// <summary>
        /// The minor part of the version.
        /// </summary>
        public int MinorVersion { get; }
    }
}
