namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  using System;
  using CaldaVex.Core.Collaboration.Model.Messages;

  /// <summary>
  /// Base class for message parts that give the client a link to download a file of a message.
  /// Two parts are equal when they are of the same type and their values are equal.
  /// </summary>
  public abstract class AbstractDownloadableFileLinkMessagePart
    : IMessagePart
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="AbstractDownloadableFileLinkMessagePart"/> type.
    /// </summary>
    /// <param name="fileName">The name of the file.</param>
    /// <param name="fileDownloadLink">The link that downloads the file.</param>
    /// <param name="fileSize">The size of the file, as shown to the user.</param>
    protected AbstractDownloadableFileLinkMessagePart(string fileName, string fileDownloadLink, string fileSize)
    {
      this.FileName = fileName;
      this.FileDownloadLink = fileDownloadLink;
      this.FileSize = fileSize;
    }

    /// <summary>
    /// Gets the name of the file.
    /// </summary>
    public string FileName { get; }

    /// <summary>
    /// Gets the link that downloads the file.
    /// </summary>
    public string FileDownloadLink { get; }

    /// <summary>
    /// Gets the size of the file, as shown to the user.
    /// </summary>
    public string FileSize { get; }

    /// <inheritdoc />
    public virtual bool Equals(IMessagePart other) =>
      other is AbstractDownloadableFileLinkMessagePart part && part.GetType() == this.GetType() &&
      string.Equals(part.FileName, this.FileName, StringComparison.Ordinal) &&
      string.Equals(part.FileDownloadLink, this.FileDownloadLink, StringComparison.Ordinal) &&
      string.Equals(part.FileSize, this.FileSize, StringComparison.Ordinal);

    /// <inheritdoc />
    public override bool Equals(object obj) => this.Equals(obj as IMessagePart);

    /// <inheritdoc />
    public override int GetHashCode() => (this.FileDownloadLink ?? string.Empty).GetHashCode();
  }
}
