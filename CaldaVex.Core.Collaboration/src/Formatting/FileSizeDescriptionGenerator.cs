using System;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Provides an implementation of <see cref="IFileSizeDescriptionGenerator"/>.
    /// </summary>
    public sealed class FileSizeDescriptionGenerator : IFileSizeDescriptionGenerator
    {
        /// <summary>
        /// The file size in bytes at which we start to round.
        /// </summary>
        private const int RoundingBytesSizeThreshold = 800;
        /// <summary>
        /// The number of bytes in a kilobyte.
        /// </summary>
        private const int BytesInKilobyte = 1000;

        /// <summary>
        /// Generates a file size descriptions for the speified <paramref name="fileSizeBytes"/>.
        /// </summary>
        /// <param name="fileSizeBytes">The file size in bytes for which a file size description
        /// will be generated.</param>
        /// <returns>A <see cref="String"/> file size description.</returns>
        public string GenerateFileSizeDescription(long fileSizeBytes)
        {
            // Anything under 800 bytes, including zero and negative sizes, reads as "< 1K".
            if (fileSizeBytes < RoundingBytesSizeThreshold)
                return "< 1K";

            decimal asKilobytes = (fileSizeBytes/(decimal) BytesInKilobyte);
            // Decimal keeps the division exact, and halves round up: 800 gives 0.8 and "1K", 1500
            // gives "2K", and 2500 gives "3K" rather than the "2K" of banker's rounding.
            var roundedSizeKilobytes = Math.Round(asKilobytes, MidpointRounding.AwayFromZero);
            return roundedSizeKilobytes + "K";
        }
    }
}
