/*
 * Holds an environment name as group metadata. Names are compared ordinally but ignoring case, so
 * "Prod" and "PROD" are equal; a null name is allowed.
 */
using System;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class EnvironmentMetadata : IGroupMetadata
    {
        public EnvironmentMetadata(string environmentName)
        {
            EnvironmentName = environmentName;
        }

        public string EnvironmentName { get; }

        public bool Equals(IGroupMetadata other)
        {
            EnvironmentMetadata environmentMetadata = other as EnvironmentMetadata;
            return environmentMetadata != null && String.Equals(EnvironmentName, environmentMetadata.EnvironmentName, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            // Casting to the interface still rejects other metadata types, because the typed
            // Equals casts again to EnvironmentMetadata.
            return Equals(obj as IGroupMetadata);
        }

        public override int GetHashCode()
        {
            // Hashing with the same case-insensitive comparer keeps equal names on equal hashes.
            // The default string hash could give "Prod" and "PROD" different codes.
            return EnvironmentName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(EnvironmentName);
        }

        public override string ToString()
        {
            return $"[Environment Metadata: Environment Name='{EnvironmentName}']";
        }
    }
}
