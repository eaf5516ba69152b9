/*
 * Identifies a file in a group conversation by its upload token; two IDs are equal exactly when
 * their tokens match under ordinal, case-sensitive comparison.
 */
using System;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma
{
    public sealed class GroupConversationFileId : IFileId, IEquatable<IFileId>
    {
        public GroupConversationFileId(string fileUploadToken)
        {
            AssertionHelper.NotNullOrEmpty(fileUploadToken, "fileUploadToken");

            this.FileUploadToken = fileUploadToken;
        }

        public string FileUploadToken { get; private set; }

        public bool Equals(IFileId other)
        {
            // Any other IFileId implementation, or null, becomes null here and so is never equal.
            var file = other as GroupConversationFileId;

            return file != null && file.FileUploadToken.Equals(this.FileUploadToken, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            // Passing through the GroupConversationFileId cast sends every object comparison to
            // the IFileId overload above.
            return this.Equals(obj as GroupConversationFileId);
        }

        public override int GetHashCode()
        {
            // The hash uses only the token, which keeps it consistent with Equals.
            return new HashCodeBuilder().AddItems(this.FileUploadToken).Result;
        }

        public override string ToString()
        {
            return @"[Group Conversation Message ID: FileUploadToken='" + this.FileUploadToken + "'.]";
        }
    }
}
