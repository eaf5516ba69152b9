/*
 * Marks a filter as user-defined or system-defined with one flag, kept as a filter metadata item
 * with equality and hashing based on that flag.
 */
using System;
using CaldaVex.Core.Common;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    public sealed class FilterUserDefinedMetadata : IMetadata, IEquatable<IMetadata>
    {
        public FilterUserDefinedMetadata(bool isUserDefined) 
        {
            IsUserDefined = isUserDefined;
        }

        /// <summary>
        /// Gets a value indicating if this filter is user-defined or system-defined
        /// </summary>
        public bool IsUserDefined { get; }

        /// <summary>
        /// Only another FilterUserDefinedMetadata holding the same flag is equal; null or a
        /// different metadata type is not.
        /// </summary>
        public bool Equals(IMetadata other) => other is FilterUserDefinedMetadata metadata && IsUserDefined == metadata.IsUserDefined;

        public override bool Equals(object obj) => Equals(obj as FilterUserDefinedMetadata);

        public override int GetHashCode() => IsUserDefined.GetHashCode();

        public override string ToString() => $"[Filter User Defined Metadata: IsUserDefined='{IsUserDefined}']";
    }
}
