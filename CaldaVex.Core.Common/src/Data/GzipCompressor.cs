using System.IO;
using System.IO.Compression;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Compresses and decompresses bytes in the gzip format.
    /// </summary>
    public static class GzipCompressor
    {
        /// <summary>
        /// Compresses bytes.
        /// </summary>
        /// <param name="data">The bytes.</param>
        /// <returns>The gzip-compressed bytes.</returns>
        public static byte[] Compress(byte[] data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    gzip.Write(data, 0, data.Length);
                }

                return output.ToArray();
            }
        }

        /// <summary>
        /// Decompresses bytes.
        /// </summary>
        /// <param name="data">The gzip-compressed bytes.</param>
        /// <returns>The decompressed bytes.</returns>
        /// <exception cref="InvalidDataException">Thrown when the bytes are not in the gzip format.</exception>
        public static byte[] Decompress(byte[] data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            using (var input = new MemoryStream(data, false))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
