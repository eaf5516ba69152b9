/*
 * Tags a group with an environment name, which may be null since the constructor does not check
 * it.
 */
using System;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class EnvironmentMetadata : IGroupMetadata, IEquatable<IGroupMetadata>
    {
        public EnvironmentMetadata(string environmentName)
        {
            EnvironmentName = environmentName;
        }

        public string EnvironmentName { get; }

        /// <summary>
        /// Names compare case-insensitively, so "Prod" equals "PROD", and two null names are also
        /// equal. The hash uses the same comparer, with 0 for a null name.
        /// </summary>
        public bool Equals(IGroupMetadata other) => other is EnvironmentMetadata environmentMetadata &&
            string.Equals(EnvironmentName, environmentMetadata.EnvironmentName, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => Equals(obj as IGroupMetadata);

        public override int GetHashCode() =>
            EnvironmentName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(EnvironmentName);

        public override string ToString() => $"[Environment Metadata: Envrionment Name='{EnvironmentName}']";
    }
}
