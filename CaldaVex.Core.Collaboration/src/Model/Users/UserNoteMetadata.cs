/*
 * Holds a user's note and the time it was published, either of which may be null, as one user
 * metadata item.
 */
using System;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    public sealed class UserNoteMetadata : IUserMetadata, IEquatable<IUserMetadata>, ITypeEquatable<IUserMetadata>
    {
        public UserNoteMetadata(string note, DateTimeOffset? publishTime)
        {
            Note = note;
            PublishTime = publishTime;
        }

        public string Note { get; }

        public DateTimeOffset? PublishTime { get; }

        /// <summary>
        /// Notes compare ordinally; times compare through Object.Equals, so two null times are
        /// equal and a null time never equals a set one. DateTimeOffset equality compares instants,
        /// so the same moment written with different offsets counts as equal.
        /// </summary>
        public bool Equals(IUserMetadata other) =>
            other is UserNoteMetadata metadata &&

            string.Equals(Note, metadata.Note, StringComparison.Ordinal) &&

            // Use Object.Equals() because PublishTime could be null
            Object.Equals(PublishTime, metadata.PublishTime);

        public override bool Equals(object obj) => Equals(obj as IUserMetadata);

        public override int GetHashCode() => new HashCodeBuilder().AddItems(Note, PublishTime).Result;

        /// <summary>
        /// Matches on type alone: any UserNoteMetadata returns true whatever its note or time.
        /// </summary>
        public bool TypeEquals(IUserMetadata other) => other is UserNoteMetadata;

        public override string ToString() => 
            $"[UserNoteMetadata: Note='{(Note ?? "<none>")}', PublishTime='{(PublishTime?.ToString() ?? "<none>")}']";
    }
}
