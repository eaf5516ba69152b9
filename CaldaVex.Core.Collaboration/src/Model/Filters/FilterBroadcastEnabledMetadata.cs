/*
 * Wraps a single flag saying whether messages that match a filter are broadcast to all clients, as
 * one item of a filter's metadata, with value equality and hashing based on that flag.
 */
using System;
using CaldaVex.Core.Common;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    public sealed class FilterBroadcastEnabledMetadata : IMetadata, IEquatable<IMetadata>
    {
        public FilterBroadcastEnabledMetadata(bool isBroadcastEnabled)
        {
            IsBroadcastEnabled = isBroadcastEnabled;
        }

        /// <summary>
        /// Gets a value indicating if matching messages are broadcast to all clients.
        /// </summary>
        public bool IsBroadcastEnabled { get; }

        /// <summary>
        /// Equal only to another instance of this same type holding the same flag; any other
        /// metadata type, or null, compares unequal.
        /// </summary>
        public bool Equals(IMetadata other) => other is FilterBroadcastEnabledMetadata metadata && IsBroadcastEnabled == metadata.IsBroadcastEnabled;

        public override bool Equals(object obj) => Equals(obj as IMetadata);

        public override int GetHashCode() => IsBroadcastEnabled.GetHashCode();

        public override string ToString() => $"[Filter Broadcast Enabled Metadata: IsBroadcastEnabled='{IsBroadcastEnabled}']";
    }
}
