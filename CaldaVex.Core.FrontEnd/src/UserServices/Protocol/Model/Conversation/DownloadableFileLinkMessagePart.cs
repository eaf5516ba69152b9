namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  /// <summary>
  /// A message part giving the client a link to download a file of a message.
  /// </summary>
  public sealed class DownloadableFileLinkMessagePart
    : AbstractDownloadableFileLinkMessagePart
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="DownloadableFileLinkMessagePart"/> type.
    /// </summary>
    /// <param name="fileName">The name of the file.</param>
    /// <param name="fileDownloadLink">The link that downloads the file.</param>
    /// <param name="fileSize">The size of the file, as shown to the user.</param>
    public DownloadableFileLinkMessagePart(string fileName, string fileDownloadLink, string fileSize)
      : base(fileName, fileDownloadLink, fileSize)
    {
    }

    /// <inheritdoc />
    public override string ToString() => $"[Downloadable File Link Message Part: File Name='{this.FileName}', Size='{this.FileSize}']";
  }
}
