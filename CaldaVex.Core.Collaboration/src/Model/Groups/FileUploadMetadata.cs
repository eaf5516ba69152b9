/*
 * Holds a single IsEnabled flag as group metadata. Equality needs the exact type and the same
 * flag, and the hash is the flag's hash.
 */
using System;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class FileUploadMetadata : IGroupMetadata
    {
        public FileUploadMetadata(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }

        public bool Equals(IGroupMetadata other)
        {
            FileUploadMetadata fileUploadMetadata = other as FileUploadMetadata;
            return fileUploadMetadata != null && IsEnabled.Equals(fileUploadMetadata.IsEnabled);
        }

        public override bool Equals(object obj)
        {
            FileUploadMetadata fileUploadMetadata = obj as FileUploadMetadata;
            // Any other type, including other metadata holding the same flag value, becomes null
            // and compares unequal.
            return this.Equals(fileUploadMetadata);
        }

        public override int GetHashCode()
        {
            return IsEnabled.GetHashCode();
        }

        public override string ToString()
        {
            return $"[File Upload Metadata: Enabled='{IsEnabled}']";
        }
    }
}
