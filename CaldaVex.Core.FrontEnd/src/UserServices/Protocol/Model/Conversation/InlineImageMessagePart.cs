namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  using System;
  using CaldaVex.Core.Collaboration.Model.Messages;

  /// <summary>
  /// A message part giving the client an image file of a message to show inline: a link to the
  /// file and a link to its thumbnail.
  /// </summary>
  public sealed class InlineImageMessagePart
    : AbstractDownloadableFileLinkMessagePart
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="InlineImageMessagePart"/> type.
    /// </summary>
    /// <param name="fileName">The name of the image file.</param>
    /// <param name="fileDownloadLink">The link that downloads the image.</param>
    /// <param name="fileSize">The size of the image file, as shown to the user.</param>
    /// <param name="thumbnailDownloadLink">The link that downloads the thumbnail of the image.</param>
    public InlineImageMessagePart(string fileName, string fileDownloadLink, string fileSize, string thumbnailDownloadLink)
      : base(fileName, fileDownloadLink, fileSize)
    {
      this.ThumbnailDownloadLink = thumbnailDownloadLink;
    }

    /// <summary>
    /// Gets the link that downloads the thumbnail of the image.
    /// </summary>
    public string ThumbnailDownloadLink { get; }

    /// <inheritdoc />
    public override bool Equals(IMessagePart other) =>
      base.Equals(other) && string.Equals(((InlineImageMessagePart)other).ThumbnailDownloadLink, this.ThumbnailDownloadLink, StringComparison.Ordinal);

    /// <inheritdoc />
    public override string ToString() => $"[Inline Image Message Part: File Name='{this.FileName}', Size='{this.FileSize}']";
  }
}
