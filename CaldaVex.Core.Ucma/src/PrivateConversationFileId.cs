using System;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Represents a UCMA private conversation file ID.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Note: This is a specific type of file ID as it does not map directly to natural Skype for Business file IDs.
    /// In order to implement message attachment support for private conversations, we must also provide the file
    /// name as this is consumed by UCMA when asking it to download a file in a private conversation.
    /// </para>
    /// </remarks>
    public sealed class PrivateConversationFileId : IFileId
    {
        /// <summary>
        /// Creates an instance of a <see cref="PrivateConversationFileId"/>.
        /// </summary>
        /// <param name="fileId">The natural UCMA file ID.</param>
        /// <param name="fileName">The name of the file.</param>
        public PrivateConversationFileId(string fileId, string fileName)
        {
            // Both parts must be non-empty because the file name is also needed to download a file
            // from a private conversation. The file ID alone is not enough.
            AssertionHelper.NotNullOrEmpty(fileId, nameof(fileId));
            AssertionHelper.NotNullOrEmpty(fileName, nameof(fileName));

            FileId = fileId;
            FileName = fileName;
        }

        /// <summary>
        /// Gets the natural UCMA file ID.
        /// </summary>
        public string FileId { get; }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// <see cref="IEquatable{T}.Equals(T)"/> implementation.
        /// </summary>
        public bool Equals(IFileId other)
        {
            // Equality requires the same concrete type and exact, case-sensitive ordinal matches
            // on both the ID and the name. Two instances with the same ID but different names are
            // therefore unequal.
            return other is PrivateConversationFileId privateConversationFileId
                && privateConversationFileId.FileId.Equals(FileId, StringComparison.Ordinal)
                && privateConversationFileId.FileName.Equals(FileName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Override of <see cref="object.Equals(object)"/>.
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null or differently typed argument becomes null after the cast, so this returns
            // false and never throws.
            return Equals(obj as PrivateConversationFileId);
        }

        /// <summary>
        /// Override of <see cref="object.GetHashCode"/>.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash combines the same two fields that Equals compares, which keeps equal
            // instances hashing alike.
            return new HashCodeBuilder()
                .AddItems(FileId, FileName)
                .Result;
        }

        /// <summary>
        /// Override of <see cref="object.ToString"/>.
        /// </summary>
        public override string ToString()
        {
            // The label in this text reads as a message ID although this type describes a file.
            return "[Private Conversation Message ID: FileId='" + FileId + "', FileName='" + FileName + "']";
        }
    }
}
