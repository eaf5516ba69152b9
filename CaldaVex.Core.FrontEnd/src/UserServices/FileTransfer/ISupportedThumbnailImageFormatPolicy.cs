namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
    /// <summary>
    /// Decides which image files get a thumbnail, so that the client can show them inline.
    /// </summary>
    public interface ISupportedThumbnailImageFormatPolicy
    {
        /// <summary>
        /// Gets whether a thumbnail can be made of the image with the given file name.
        /// </summary>
        /// <param name="fileName">The file name of the image.</param>
        /// <returns><see langword="true" /> if a thumbnail can be made; otherwise, <see langword="false" />.</returns>
        bool IsImageThumbnailSupported(string fileName);
    }
}
