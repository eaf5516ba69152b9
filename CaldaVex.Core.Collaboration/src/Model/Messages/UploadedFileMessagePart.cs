/*
 * Describes a file uploaded into a message by its identifier, name and size in bytes, with value
 * equality over all three.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class UploadedFileMessagePart : IMessagePart, IEquatable<IMessagePart>
    {
        /// <summary>
        /// The name must be non-empty, not just non-null, and the size is checked against the range
        /// 0 to long.MaxValue.
        /// </summary>
        public UploadedFileMessagePart(IFileId fileId, string fileName, long fileSizeBytes)
        {
            AssertionHelper.NotNull(fileId, "fileId");
            AssertionHelper.NotNullOrEmpty(fileName, "fileName");
            AssertionHelper.InRange(0L, long.MaxValue, fileSizeBytes, "fileSizeBytes");
            
            FileId = fileId;
            FileName = fileName;
            FileSizeBytes = fileSizeBytes;
        }

        public IFileId FileId { get; }

        public string FileName { get; }

        public long FileSizeBytes { get; }

        /// <summary>
        /// All three values must agree: the identifier through its own Equals, the name with an
        /// ordinal, case-sensitive comparison, and the byte count exactly. A part of any other type
        /// is unequal.
        /// </summary>
        public bool Equals(IMessagePart other) => other is UploadedFileMessagePart uploadedFileMessagePart &&
                                                  uploadedFileMessagePart.FileId.Equals(FileId) &&

                                                  string.Equals(uploadedFileMessagePart.FileName, FileName,
                                                      StringComparison.Ordinal) &&

                                                  uploadedFileMessagePart.FileSizeBytes == FileSizeBytes;

        /// <summary>
        /// Only an UploadedFileMessagePart passes this type test, so any other object gives false.
        /// </summary>
        public override bool Equals(object obj) => obj is UploadedFileMessagePart part && Equals(part);

        /// <summary>
        /// The hash combines the same three values that equality checks.
        /// </summary>
        public override int GetHashCode() => new HashCodeBuilder().AddItems(FileId, FileName, FileSizeBytes).Result;

        public override string ToString()
        {
            return
                $"[UploadedFileMessagePart: FileID='{FileId}', FileName='{FileName}', FileSizeBytes='{FileSizeBytes}']";
        }
    }
}
