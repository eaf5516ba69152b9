namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
    using System;
    using System.IO;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///     Offers thumbnails for the image files whose format the server can read (JPEG, PNG, GIF and BMP), judged
    ///     by the file name's extension.
    /// </summary>
    public sealed class ImageThumbnailFormatPolicy : ISupportedThumbnailImageFormatPolicy
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        public bool IsImageThumbnailSupported(string fileName)
        {
            AssertionHelper.NotNull(fileName, nameof(fileName));

            return ImageExtensions.Contains(Path.GetExtension(fileName), StringComparer.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return "[Image Thumbnail Format Policy]";
        }
    }
}
