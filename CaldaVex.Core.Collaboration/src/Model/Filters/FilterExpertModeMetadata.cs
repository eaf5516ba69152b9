using System;
using CaldaVex.Core.Common;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    /// <summary>
    /// Filter metadata flag choosing expert or basic mode.
    /// </summary>
    public sealed class FilterExpertModeMetadata : IMetadata, IEquatable<IMetadata>
    {
        public FilterExpertModeMetadata(bool isExpertMode)
        {
            IsExpertMode = isExpertMode;
        }

        /// <summary>
        /// Gets a value indicating if this filter is using expert mode, or is using basic mode.
        /// </summary>
        public bool IsExpertMode { get; }

        /// <summary>
        /// Equal only to another FilterExpertModeMetadata with the same flag.
        /// </summary>
        public bool Equals(IMetadata other) => other is FilterExpertModeMetadata metadata && IsExpertMode == metadata.IsExpertMode;

        public override bool Equals(object obj) => Equals(obj as FilterExpertModeMetadata);

        public override int GetHashCode() => IsExpertMode.GetHashCode();

        public override string ToString() => $"[Filter Expert Mode Metadata: IsExpertMode='{IsExpertMode}']";
    }
}
