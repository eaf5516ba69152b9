namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
  using System;
  using CaldaVex.Core.Collaboration.Model.Messages;

  /// <summary>
  /// A message part the client sends for a file it has uploaded: the serialized ID of the
  /// uploaded file, its name and its size.
  /// </summary>
  public sealed class UploadedFileMessagePart
    : IMessagePart
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="UploadedFileMessagePart"/> type.
    /// </summary>
    /// <param name="fileId">The serialized ID of the uploaded file.</param>
    /// <param name="fileName">The name of the file.</param>
    /// <param name="fileSize">The size of the file in bytes.</param>
    public UploadedFileMessagePart(string fileId, string fileName, long fileSize)
    {
      this.FileId = fileId;
      this.FileName = fileName;
      this.FileSize = fileSize;
    }

    /// <summary>
    /// Gets the serialized ID of the uploaded file.
    /// </summary>
    public string FileId { get; }

    /// <summary>
    /// Gets the name of the file.
    /// </summary>
    public string FileName { get; }

    /// <summary>
    /// Gets the size of the file in bytes.
    /// </summary>
    public long FileSize { get; }

    /// <inheritdoc />
    public bool Equals(IMessagePart other) =>
      other is UploadedFileMessagePart part &&
      string.Equals(part.FileId, this.FileId, StringComparison.Ordinal) &&
      string.Equals(part.FileName, this.FileName, StringComparison.Ordinal) &&
      part.FileSize == this.FileSize;

    /// <inheritdoc />
    public override bool Equals(object obj) => this.Equals(obj as IMessagePart);

    /// <inheritdoc />
    public override int GetHashCode() => (this.FileId ?? string.Empty).GetHashCode();

    /// <inheritdoc />
    public override string ToString() => $"[Uploaded File Message Part: File ID='{this.FileId}', File Name='{this.FileName}', Size='{this.FileSize}']";
  }
}
