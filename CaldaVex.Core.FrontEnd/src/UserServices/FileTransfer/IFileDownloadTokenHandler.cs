namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
    /// <summary>
    /// An object capable of creating file handle tokens that can be provided to users to retrieve
    /// specific files from a chat, and decrypting them when requested.
    public interface IFileDownloadTokenHandler
    {
        /// <summary>
        /// Create a file download token based on the specified chat ID and file ID.
        /// </summary>
        /// <param name="chatId">The identifier of the chat containing the file.</param>
        /// <param name="fileId">The identifier of the file to retrieve.</param>
        /// <returns>The file download token.</returns>
        string CreateFileDownloadToken(string chatId, string fileId);

        /// <summary>
        /// Retrieve the parameters contained within a file download token.
        /// </summary>
        /// <param name="fileDownloadToken">The file download token to unpack.</param>
        /// <returns>The file downlaod parameters.</returns>
        FileDownloadParameters GetFileDownloadParameters(string fileDownloadToken);
    }
}
