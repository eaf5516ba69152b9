using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Detects the format of an image from the signature in its leading bytes.
    /// </summary>
    public sealed class ImageFormatDetector
    {
        private static readonly byte[] JpegSignature = { 0xFF, 0xD8, 0xFF };
        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        private static readonly byte[] GifSignature = { 0x47, 0x49, 0x46, 0x38 };
        private static readonly byte[] BmpSignature = { 0x42, 0x4D };

        /// <summary>
        /// Gets the media type of an image.
        /// </summary>
        /// <param name="data">The image data.</param>
        /// <returns>"image/jpeg", "image/png", "image/gif" or "image/bmp"; null when the data is of none of these formats.</returns>
        public string GetMediaType(byte[] data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            if (StartsWith(data, JpegSignature))
            {
                return "image/jpeg";
            }

            if (StartsWith(data, PngSignature))
            {
                return "image/png";
            }

            if (StartsWith(data, GifSignature))
            {
                return "image/gif";
            }

            if (StartsWith(data, BmpSignature))
            {
                return "image/bmp";
            }

            return null;
        }

        public override string ToString()
        {
            return "[Image Format Detector]";
        }

        private static bool StartsWith(byte[] data, byte[] signature)
        {
            if (data.Length < signature.Length)
            {
                return false;
            }

            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
