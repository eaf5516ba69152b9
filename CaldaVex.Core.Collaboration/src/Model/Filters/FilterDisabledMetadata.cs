/*
 * Holds one flag saying whether a filter is disabled, carried as a filter metadata item and
 * compared by that flag's value.
 */
using System;
using CaldaVex.Core.Common;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    public sealed class FilterDisabledMetadata : IMetadata, IEquatable<IMetadata>
    {
        public FilterDisabledMetadata(bool isDisabled)
        {
            IsDisabled = isDisabled;
        }

        /// <summary>
        /// Gets a value indicating whether this filter is active or not.
        /// </summary>
        public bool IsDisabled { get; }

        /// <summary>
        /// Matches only another FilterDisabledMetadata with the same flag; null or another metadata
        /// kind gives false.
        /// </summary>
        public bool Equals(IMetadata other) => other is FilterDisabledMetadata metadata && IsDisabled == metadata.IsDisabled;

        /// <summary>
        /// An object of any other type becomes null through the cast, so it compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as FilterDisabledMetadata);

        public override int GetHashCode() => IsDisabled.GetHashCode();

        public override string ToString() => $"[Filter Disabled Metadata: IsDisabled='{IsDisabled}']";
    }
}
